/*
 * Scores a candidate position, or a building through its Position, by whether it lies within a
 * distance threshold of the context's Position. `_not` inverts the test.
 */
using Apex.AI;
using Apex.Serialization;
using UnityEngine;

namespace Cult.AI
{
    public class IsPositionInRange : OptionScorerBase<Vector3>, IOptionScorer<Building>, ICanBeDisabled
    {
        [ApexSerialization]
        private float _score = 0;

        [ApexSerialization]
        private float _distanceThreshold = 0;

        [ApexSerialization]
        private bool _not = false;

        /// <summary>
        /// Squaring the threshold lets the check compare squared magnitudes without a square root.
        /// </summary>
        private float SqrDistanceThreshold => _distanceThreshold * _distanceThreshold;

        public override float Score(IAIContext context, Vector3 samplePosition)
        {
            NonHumanPlayerContext nonHumanPlayerContext = (NonHumanPlayerContext)context;

            Vector3 position = nonHumanPlayerContext.Position;

            float sqrDistance = (position - samplePosition).sqrMagnitude;
            // The test is inclusive, so a position exactly on the threshold counts as in range.
            // With the default threshold of 0, only a position equal to the context's Position
            // qualifies.
            bool isInsideRange = sqrDistance <= SqrDistanceThreshold;
            if (_not)
            {
                isInsideRange = !isInsideRange;
            }

            return isInsideRange ? _score : 0;
        }

        /// <summary>
        /// Delegates to the Vector3 overload, so buildings and raw positions are judged the same
        /// way.
        /// </summary>
        public float Score(IAIContext context, Building option)
        {
            return Score(context, option.Position);
        }
    }
}
