/*
 * Scores whether a person is within a set distance of the MovementCommander's current destination.
 * The `not` flag inverts the result.
 */
using Apex.AI;
using Apex.Serialization;
using UnityEngine;

namespace Cult.AI
{
    using AI;

    public class IsCloseToDestinationScorer : ContextualScorerBase
    {
        [ApexSerialization(defaultValue = false)]
        [Apex.AI.FriendlyName("Not", "Set to true to inverse the logic of this scorer, e.g. instead of scoring when true, it scores when false.")]
        public bool not;

        /// <summary>
        /// Compared as a square, so the default 10 becomes a limit of 100.
        /// </summary>
        [ApexSerialization(defaultValue = false)]
        [Apex.AI.FriendlyName("Close distance", "Distance in which destination is close.")]
        public float distance = 10f;

        public override float Score(Apex.AI.IAIContext context)
        {
            PersonContext personContext = (PersonContext)context;
            PersonObject personObject = personContext.personObject;
            Vector3 position = personObject.transform.position;
            Vector3 moveTarget = personObject.MovementCommander.currentDestination;

            Vector3 positionDistanceVector = position - moveTarget;
            float sqrDistance = positionDistanceVector.sqrMagnitude;
            // The test is strict. A person 8 units away gives 64, which is less than 100 and
            // counts as close. A person exactly 10 away does not count.
            bool isInside = sqrDistance < distance * distance;

            if (isInside)
            {
                return not ? 0 : score;
            }
            else
            {
                return not ? score : 0;
            }
        }
    }
}
