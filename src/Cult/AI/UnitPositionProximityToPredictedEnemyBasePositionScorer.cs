/*
 * Option scorer that rewards positions near the computer player's predictedEnemyBasePosition. It
 * gives maxScore minus the distance times factor, floored at 0. For example, 25 units with factor
 * 2 gives 50.
 */
using Apex.AI;
using Apex.Serialization;
using UnityEngine;

namespace Cult.AI
{
    public sealed class UnitPositionProximityToPredictedEnemyBasePositionScorer : OptionScorerBase<Vector3>
    {
        [ApexSerialization(defaultValue = 1f)]
        public float factor = 1f;

        [ApexSerialization]
        public float maxScore = 100.0f;

        public override float Score(IAIContext context, Vector3 option)
        {
            PersonContext personContext = (PersonContext)context;
            float distance = (option - (personContext.personObject.Cult.player as ComputerPlayer).predictedEnemyBasePosition).magnitude * factor;
            return Mathf.Max(0.0f, maxScore - distance);
        }
    }
}
