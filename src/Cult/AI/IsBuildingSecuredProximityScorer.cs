/*
 * Scores a building by the threat ThreatAround reports from the player's fighting enemy
 * observations within the security distance, floored at 1 so it can safely divide.
 */
using Apex.AI;
using Apex.Serialization;
using UnityEngine;

namespace Cult.AI
{
    public sealed class IsBuildingSecuredProximityScorer : OptionScorerBase<Building>
    {
        [ApexSerialization] public bool not;
        
        //Distance from building within which enemy unit is considered as security of building 
        [ApexSerialization(defaultValue = false), FriendlyName("SecurityDistance", "Distance from building within which enemy unit is considered as security of building")] public float thresholdDistanceToBeConsideredClose = 25f;
        [ApexSerialization] public float maxScore = 100.0f;

        public override float Score(IAIContext context, Building option)
        {
            NonHumanPlayerContext nonHumanPlayerContext = (NonHumanPlayerContext) context;
            ComputerPlayer cPlayer = nonHumanPlayerContext.ComputerPlayer;
            
            var observations = cPlayer.FightingEnemyUnitObservations;
            var score = Mathf.Max(1, option.ThreatAround(observations, thresholdDistanceToBeConsideredClose));

            // Without not, the threat is capped at maxScore; with not it is inverted, so with
            // maxScore 100 a threat of 4 gives 25 and no threat (floored to 1) gives 100.
            return not ? maxScore / score : Mathf.Min(score, maxScore);
        }
    }
}
