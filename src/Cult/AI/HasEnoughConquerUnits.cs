/*
 * Returns score when the units executing conquer orders, plus promoting hacker units if enabled,
 * reach _desiredConquerUnitsCount; not swaps the outcomes.
 */
using Apex.AI;
using Apex.Serialization;

namespace Cult.AI
{
    public class HasEnoughConquerUnits : ContextualScorerBase
    {
        [ApexSerialization] public bool not;
        [ApexSerialization] private int _desiredConquerUnitsCount = 4;
        [ApexSerialization] private bool _includePromotingUnits;
        /// <summary>
        /// Set at the start of each Score call and read by EnoughConquerUnitsExist, so that helper
        /// is only valid after the assignment.
        /// </summary>
        private ComputerPlayer _computerPlayer;
    

        public override float Score(IAIContext context)
        {
            var helperContext = ((NonHumanPlayerContext)context);
          
            _computerPlayer = helperContext.ComputerPlayer;

            if (_computerPlayer != null && EnoughConquerUnitsExist())
            {
                return not ? 0 : score;
            }

            return not ? score : 0;
        }

        private bool EnoughConquerUnitsExist()
        {
            var promotingCount = _includePromotingUnits ? _computerPlayer.PromotingCount(EPersonType.Hacker) : 0;
            // Example: 3 conquering units plus 1 promoting unit reach the default target of 4.
            return ((_computerPlayer.ExecutingAiOrderPersonCount(OrderType.Conquer) + promotingCount) >=
                    _desiredConquerUnitsCount);
        }
    }
}
