/*
 * Scores a non-human player by whether any enemy observation stands in the configured relation to
 * the team HQ. It compares each enemy's squared distance from the HQ against customRange squared
 * using the chosen operator. The inherited score is returned at the first match and 0 otherwise,
 * with not swapping the two. Observations whose object has gone are removed from the player's list
 * as they are met.
 */
using System.Collections.Generic;
using Apex.AI;
using Apex.Serialization;
using UnityEngine;

namespace Cult.AI
{
    class HasEnemyFightingUnitsAroundHQ : ContextualScorerBase
    {
        [ApexSerialization(defaultValue = false),FriendlyName("Not", "Inverse.")] 
        public bool not;
        
        [ApexSerialization(defaultValue = CompareOperator.LessThan), FriendlyName("Comparison", "Select what kind of comparison to do")]
        public CompareOperator comparison = CompareOperator.LessThan;
        
        [ApexSerialization, MemberDependency("useStructureGridSize", false)]
        public float customRange = 10f;

        public override float Score(IAIContext context)
        {
            NonHumanPlayerContext nonHumanPlayerContext = (NonHumanPlayerContext)context;
            var player = nonHumanPlayerContext.ComputerPlayer;
            
            if (player != null)
            {
                List<OnMapObjectObservation> enemyObservations = player.EnemyObservations;
                int count = enemyObservations.Count;
                float range = customRange;

                //if there are no observations return depending on 'not'
                if (count == 0 || range <= 0)
                {
                    return not ? score : 0;
                }

                //Now calculate distance and return score depending on 'not'
                float sqrRange = range * range;
                // Both sides are squared, so LessThan with a range of 10 matches an enemy 8 units
                // away (64 < 100) but not one 12 units away (144).
                var hqPos = player.Team.Hq.transform.position;
                for (int i = 0; i < count; i++)
                {
                    OnMapObjectObservation observation = enemyObservations[i];
                    if (observation.OnMapObject == null)
                    {
                        // Removing shifts the next element into index i, so i and count both step
                        // back to visit it and stay in bounds; this edits the player's own
                        // observation list.
                        enemyObservations.Remove(observation);
                        i--;
                        count--;
                        continue;
                    }

                    if (CultUtils.IsOperatorTrue(comparison, (observation.OnMapObject.transform.position - hqPos).sqrMagnitude, sqrRange))
                    {
                        return not ? 0 : score;
                    }
                }
            }

            // Also reached when ComputerPlayer is null.
            return not ? score : 0;
        }
    }
}
