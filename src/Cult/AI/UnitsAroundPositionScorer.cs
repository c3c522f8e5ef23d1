/*
 * Scores whether any enemy observation is a living HQ or person within range of the person, at a
 * position revealed to the player of the person's cult. The first match ends the scan, and not
 * inverts the result.
 */
using UnityEngine;
using Apex.AI;
using Apex.Serialization;

namespace Cult.AI
{
    ///<summary>
    /// Scores if a unit has any revealed enemy unit or HQ within range.
    ///</summary>
    public class UnitsAroundPositionScorer : ContextualScorerBase
    {
        [ApexSerialization(defaultValue = false)]
        [FriendlyName("Not", "Set to true to inverse the logic of this scorer, e.g. instead of scoring when true, it scores when false.")]
        public bool not = false;

        [ApexSerialization(defaultValue = false)]
        [FriendlyName("Range", "Range in which enemy is considered around the pObj")]
        public float range = 30f;

        public override float Score(IAIContext context)
        {
            PersonContext personContext = (PersonContext)context;

            foreach (OnMapObjectObservation observation in personContext.ComputerPlayer.EnemyObservations)
            {
                // Visibility is tested on the object's own Position, while distance uses the
                // observation's stored Position. Range is compared squared, so 30 becomes 900.
                if (!observation.OnMapObject.IsDead() 
                    && CGC.i.IsPositionRevealedByFaction(observation.OnMapObject.Position, personContext.Cult.player)
                    && (personContext.personObject.transform.position - observation.Position).sqrMagnitude < range * range
                        && (observation.OnMapObject is HQ || observation.OnMapObject is PersonObject))
                {
                    return not ? 0f : score;
                }
            }

            return not ? score : 0f;
        }
    }
}
