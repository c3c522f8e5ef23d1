/*
 * Scores an army plan by how soon the computer player can pay for the whole merged squad request
 * from its current faith and money plus per-second income. The slower of the two resources decides
 * the result: waits up to acceptableTimeForMaxScore seconds earn maxScore, and longer waits fall
 * off in inverse proportion.
 */
using Apex.AI;
using Apex.Serialization;
using UnityEngine;

namespace Cult.AI
{
    public sealed class AIFundingArmyScorer : OptionScorerBase<AIArmy>
    {
        [ApexSerialization]
        public float maxScore = 1000f;

        [ApexSerialization]
        public float acceptableTimeForMaxScore = 60f;
        
        public AIFundingArmyScorer()
        {
        }

        public override float Score(IAIContext context, AIArmy aiArmy)
        {
            var cumulativeCost = aiArmy.CashedSimplifiedSquadRequest;
            var cumulativeFaithCost = cumulativeCost.CumulativeFaithCost;
            var cumulativeMoneyCost = cumulativeCost.CumulativeMoneyCost;

            var aiContext = (NonHumanPlayerContext) context;
            // A negative result means the current stock already covers the cost. With zero income
            // and a positive shortfall the float division gives infinity, and the final score
            // becomes 0.
            var timeUntilSaveFaith = (cumulativeFaithCost - aiContext.ComputerPlayer.Cult.cultObject.Faith) /
                                     aiContext.ComputerPlayer.Cult.cultObject.FaithIncomePerSecond;

            var timeUntilSaveMoney = (cumulativeMoneyCost - aiContext.ComputerPlayer.Cult.cultObject.Money) /
                                     aiContext.ComputerPlayer.Cult.cultObject.MoneyIncomePerSecond;
            
            var timeUntilSave = Mathf.Max(timeUntilSaveFaith, timeUntilSaveMoney);

            if (timeUntilSave <= acceptableTimeForMaxScore)
                return maxScore;

            // Example: a 100-second wait with the defaults gives 1000 / 100 * 60 = 600.
            return (maxScore / timeUntilSave) * acceptableTimeForMaxScore;
        }
    }
}
