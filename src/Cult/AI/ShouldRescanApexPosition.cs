/*
 * Decides when a person's surroundings should be sampled again by ApexPositionScan. The person's
 * MaxSpeed serves as the range limit.
 */
using Apex.AI;
using Apex.Serialization;
using UnityEngine;

namespace Cult.AI
{
    public class ShouldRescanApexPosition : ContextualScorerBase
    {
        public override float Score(IAIContext context)
        {
            PersonContext personContext = (PersonContext)context;
            PersonObject personObject = personContext.personObject;
            // The second check also treats an object that reports equality with null, as destroyed
            // Unity objects do, as absent.
            if (personObject != null && !personObject.Equals(null))
            {
                int movementScanRange = personObject.personStats.MaxSpeed;
                int movementScanRangeSqr = movementScanRange * movementScanRange;
                Vector3 lastApexScanPosition = personContext.lastApexScanPosition;
                if (personObject.IsMoving || personObject.IsWalking)
                {
                    Vector3 moveTarget = personObject.MovementCommander.currentDestination;
                    Vector3 positionDistanceVector = personObject.transform.position - moveTarget;
                    float destinationSqrDistance = positionDistanceVector.sqrMagnitude;
                    // While the person is moving, a rescan is wanted once they are within MaxSpeed
                    // of their destination. For example, MaxSpeed 4 gives a limit of 16, so 3
                    // units away (9) qualifies.
                    return destinationSqrDistance <= movementScanRangeSqr ? score : 0;
                }

                Vector3 orphanedScanPositionDistanceVector = personContext.lastApexScanPosition - personObject.transform.position;
                float orphanedScanSqrDistance = orphanedScanPositionDistanceVector.sqrMagnitude;
                // When idle, it scores if the person is still within MaxSpeed of the last scan
                // point. It also scores if that point is near the origin, which is where a
                // never-recorded, default zero position would sit.
                return orphanedScanSqrDistance <= movementScanRangeSqr || lastApexScanPosition.sqrMagnitude < 0.1f ? score : 0;
            }
            return 0;
        }
    }
}
