/*
 * Option scorer based on the distance from the unit to a candidate position, multiplied by factor.
 */
using Apex.AI;
using Apex.Serialization;
using UnityEngine;

namespace Cult.AI
{
    public sealed class UnitNearestPositionScorer : OptionScorerBase<Vector3>
    {
        [ApexSerialization]
        public bool reversed;

        [ApexSerialization(defaultValue = 1f)]
        public float factor = 1f;

        [ApexSerialization]
        public float maxScore = 100f;

        public override float Score(IAIContext context, Vector3 option)
        {
            PersonContext personContext = (PersonContext)context;
            float distance = (personContext.unit.position - option).magnitude * factor;
            if (reversed)
            {
                // In reversed mode, farther positions score higher, up to maxScore. For example,
                // 30 units gives 30 and 150 units gives 100.
                return Mathf.Min(maxScore, distance);
            }

            // Otherwise nearer positions score higher. Thirty units with maxScore 100 gives 70,
            // and anything 100 or more away gives 0.
            return Mathf.Max(0.0f, maxScore - distance);
        }
    }
}
