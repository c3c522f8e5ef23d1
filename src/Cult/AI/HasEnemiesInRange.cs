/*
 * Scores whether any of the computer player's enemy observations is within the person's own range,
 * as judged by IsObjectInRange. Danger zones are skipped. The loop returns on the first hit, and
 * an empty list gives the no-enemy result, which not inverts.
 */
using System.Collections.Generic;
using Apex.AI;
using Apex.Serialization;
using UnityEngine;

namespace Cult.AI
{
    /// <summary>
    /// Scores if a person has enemies in his range.
    /// </summary>
    public class HasEnemiesInRange : ContextualScorerBase
    {
        [ApexSerialization]
        public bool not;

        public override float Score(IAIContext context)
        {
            PersonContext personContext = (PersonContext)context;
            PersonObject personObject = personContext.personObject;
            List < OnMapObjectObservation > observations = personContext.ComputerPlayer.EnemyObservations;
            foreach (var observation in observations)
            {
                OnMapObject onMapObject = observation.OnMapObject;
                // Observed danger zones never count, even when they are in range.
                if (onMapObject.IsDangerZone)
                    continue;
                if (personObject.IsObjectInRange(onMapObject))
                {
                    return not ? 0f : score;
                }
            }

            return not ? score : 0f;
        }
    }
}
