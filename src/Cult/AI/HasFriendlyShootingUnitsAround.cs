/*
 * Scores true when the person's own active interaction is a Shoot. It also scores true when any
 * living ally in the person's SpatialAwareness ally set is within range and shooting. not inverts
 * both outcomes.
 */
using UnityEngine;
using Apex.AI;
using Apex.Serialization;

namespace Cult.AI
{
    ///<summary>
    /// Scores if a unit is shooting or has a shooting ally within range.
    ///</summary>
    public class HasFriendlyShootingUnitsAround : ContextualScorerBase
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
            PersonObject pObject = personContext.personObject;

            var interaction = pObject.person.ActiveInteraction;

            // The person's own shooting returns at once, before any ally is scanned.
            if (interaction is Shoot)
            {
                return not ? 0f : score;
            }

            foreach (OnMapObject observation in pObject.SpatialAwareness.Ally)
            {
                // Null entries are skipped, and range is compared squared. With range 30, an ally
                // 29 units away counts (841 < 900) and one 31 away does not (961).
                if (observation != null && !observation.IsDead()
                    && (personContext.personObject.transform.position - observation.transform.position).sqrMagnitude < range * range
                    && observation.ActiveInteraction is Shoot)
                {
                        return not ? 0f : score;
                }
            }

            return not ? score : 0f;
        }
    }
}
