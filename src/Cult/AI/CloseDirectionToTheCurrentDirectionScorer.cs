/*
 * Three position scorers for a person's AI, each casting the context to PersonContext and scoring
 * a candidate Vector3. One favours options lying in the same direction from the person as its
 * current movement destination. One favours options close to the context's nearest opportunity.
 * One rises with distance from the closest observed enemy, up to a cap.
 */
using Apex.AI;
using Apex.Serialization;
using UnityEngine;

namespace Cult.AI
{
    public sealed class CloseDirectionToTheCurrentDirectionScorer : OptionScorerBase<Vector3>
    {
        [ApexSerialization(defaultValue = 1f)] public float factor = 1f;
        [ApexSerialization] public float maxScore = 100;
        
        public override float Score(IAIContext context, Vector3 option)
        {
            PersonContext personContext = (PersonContext) context;
            // Both vectors point from the target back to the person, so dot is 1 when the option
            // lies the same way as the destination and -1 when opposite; with maxScore 100 and
            // factor 1, same direction scores 100, a right angle 0, and opposite -100, clamped to
            // 0.
            var dot = Vector3.Dot((personContext.personObject.transform.position - personContext.personObject.MovementCommander.currentDestination).normalized, (personContext.personObject.transform.position-option).normalized);
            // Within about 0.7 units of the destination (squared distance under 0.5) the direction
            // is treated as undefined, so every option scores 0 there.
            if ((personContext.personObject.transform.position - personContext.personObject.MovementCommander.currentDestination).sqrMagnitude < 0.5f)
            {
                    dot = 0;
            }
            return Mathf.Max(0,maxScore * dot * factor);
        }
    }
    
    
    /// <summary>
    /// Scores maxScore minus the option's distance to NearestOpportunity times factor, floored at
    /// 0; with maxScore 100 and factor 2, a distance of 30 gives 40, and any distance of 50 or more
    /// gives 0.
    /// </summary>
    public class CommonUnitPositionProximityToNearestVisibleOpportunity : OptionScorerBase<Vector3>
    {
        [ApexSerialization(defaultValue = 1f)] public float factor = 1f;
        [ApexSerialization] public float maxScore = 100;
        
        
        public override float Score(IAIContext context, Vector3 option)
        {
            PersonContext personContext = (PersonContext) context;

            var resourcingType = personContext.personObject.defaultInteraction.InteractionType;
            // With no nearest opportunity, every option scores 0.
            if (personContext.NearestOpportunity == null)
            {
                return 0;
            }

            return   Mathf.Max(0,maxScore - (option - personContext.NearestOpportunity.transform.position).magnitude * factor);
        }
    }
    
    #region Deprecated Stuff

    /// <summary>
    /// Finds the observed enemy closest to the position by squared distance, skipping observations
    /// whose object is null. It then returns the real distance times factor, capped at maxScore;
    /// with factor 1, an enemy 40 away gives 40 and one 150 away gives 100.
    /// </summary>
    public sealed class DistanceToNearestEnemyPositionScorer : OptionScorerBase<Vector3>
    {
        [ApexSerialization(defaultValue = 1f)] public float factor = 1f;
        [ApexSerialization] public float maxScore = 100;
        
        public override float Score(IAIContext context, Vector3 position)
        {
            PersonContext personContext = (PersonContext) context;

            var observations = personContext.ComputerPlayer.EnemyObservations;
            int count = observations.Count;
            if (count == 0)
            {
                return 0;
            }

            float minDistance = float.MaxValue;
            OnMapObject closestEnemy = null;

            for (int i = 0; i < count; i++)
            {
                OnMapObjectObservation observation = observations[i];
                OnMapObject enemy = observation.OnMapObject;
                if (enemy == null)
                {
                    continue;
                }

                float dist = (enemy.transform.position - position).sqrMagnitude;
                if (dist < minDistance)
                {
                    closestEnemy = enemy;
                    minDistance = dist;
                }
            }

            // Reached when every observation had a null object, so no distance could be measured.
            if (closestEnemy == null)
            {
                return 0;
            }
            
            float score = (closestEnemy.transform.position - position).magnitude * factor;
            return Mathf.Min(maxScore, score);
            
        }
    }

    #endregion

}
