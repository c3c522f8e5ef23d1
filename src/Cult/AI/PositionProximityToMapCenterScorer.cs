/*
 * Option scorer that rewards positions near the computer player's middleOfMap. It gives maxScore
 * minus the scaled distance, floored at 0. For example, 40 units with factor 1 gives 60.
 */
using Apex.AI;
using Apex.Serialization;
using UnityEngine;

namespace Cult.AI
{
    public sealed class PositionProximityToMapCenterScorer : OptionScorerBase<Vector3>
    {
        [ApexSerialization(defaultValue = 1f)]
        public float factor = 1f;

        [ApexSerialization]
        public float maxScore = 100f;

        public override float Score(IAIContext context, Vector3 option)
        {
            PersonContext personContext = (PersonContext)context;
            return Mathf.Max(0, maxScore - (option - (personContext.personObject.Cult.player as ComputerPlayer).middleOfMap).magnitude * factor);
        }
    }
}
