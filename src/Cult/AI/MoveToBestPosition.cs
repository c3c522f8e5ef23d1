/*
 * Chooses the best of the positions sampled by ApexPositionScan using this action's option
 * scorers. It then orders the person to move there unless they are already heading close to that
 * spot.
 */
using Apex.AI;
using Apex.Serialization;
using System.Collections.Generic;
using UnityEngine;

namespace Cult.AI
{
    public sealed class MoveToBestPosition : ActionWithOptions<Vector3>
    {
        [ApexSerialization(defaultValue = false)]
        public bool setMoveTarget;

        /// <summary>
        /// Squared distance, so the threshold is 2 world units.
        /// </summary>
        private const float NEW_POSITION_SQR_THRESHOLD = 4;

        public override void Execute(IAIContext context)
        {
            PersonContext personContext = (PersonContext)context;
            IList<Vector3> sampledPositions = personContext.sampledPositions;
            if (sampledPositions.Count == 0)
            {
                return;
            }

            //move best tactical position
            personContext.CalculateNearestOpportunity();
            // CalculateNearestOpportunity is called first, so whatever it updates in the context
            // is in place when the scorers run.
            Vector3 target = GetBest(personContext, sampledPositions);

            PersonObject personObject = personContext.personObject;

            Vector3 currentDestination = personObject.MovementCommander.CurrentDestination;
            Vector3 diff = currentDestination - target;
            // For example, a target 1.5 units from the current destination gives 2.25. That does
            // not exceed 4, so no new order is issued and the current movement is left alone.
            if (diff.sqrMagnitude <= NEW_POSITION_SQR_THRESHOLD)
            {
                return;
            }

            personObject.person.OrderStrategy = new MoveToPositionStrategy(personObject.person, target);

            if (setMoveTarget)
            {
                // Written only when a new order was issued.
                personContext.moveTarget = target;
            }
        }
    }
}
