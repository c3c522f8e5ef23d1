/*
 * Scans all of the computer player's observations for an object within a radius that the person
 * would answer with interactionType, as decided by WhatShouldIDoToYou. The radius is the person's
 * VisualRange when useVisualRange is set, otherwise the range field. The first match ends the
 * scan, and not inverts the result.
 */
using Apex.AI;
using Apex.Serialization;
using UnityEngine;

namespace Cult.AI
{
    /// <summary>
    /// Scores if a person has targets in his range.
    /// </summary>
    public class HasTargetsInRangeWhichCanBeInteracted : ContextualScorerBase
    {
        [ApexSerialization(defaultValue = false)]
        [FriendlyName("Not", "Inverse.")]
        public bool not = false;

        [ApexSerialization(defaultValue = false)]
        [FriendlyName("range")]
        [MemberDependency("useVisualRange", false)]
        public float range = 0;

        [ApexSerialization(defaultValue = false)]
        [FriendlyName("useVisualRange")]
        public bool useVisualRange = false;

        [ApexSerialization(defaultValue = false)]
        [FriendlyName("Interaction Type", "Interaction which needs to be performed.")]
        public Interaction.Interactions interactionType = Interaction.Interactions.BlankInteraction;

        public override float Score(IAIContext context)
        {
            PersonContext personContext = (PersonContext)context;
            PersonObject personObject = personContext.personObject;

            Vector3 pObjPos = personObject.Position;
            float targetRange = useVisualRange ? personContext.personObject.personStats.VisualRange : range;
            // The radius is squared once, outside the loop. For example, VisualRange 10 gives
            // sqrRange 100, so an object 9 away (81) qualifies. With range left at 0 and
            // useVisualRange false, nothing can qualify, because no squared distance is below 0.
            float sqrRange = targetRange * targetRange;

            foreach (var observation in personContext.ComputerPlayer.Observations)
            {
                OnMapObject onMapObject = observation.OnMapObject;

                // Danger zones never count, whatever interaction they would call for.
                if (onMapObject.IsDangerZone)
                    continue;

                Vector3 targetPos = onMapObject.Position;
                float sqrDist = (pObjPos - targetPos).sqrMagnitude;

                if (personObject.WhatShouldIDoToYou(onMapObject) == interactionType && sqrDist < sqrRange)
                {
                    return not ? 0f : score;
                }
            }

            return not ? score : 0f;
        }
    }
}
