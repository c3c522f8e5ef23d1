using Apex.AI;
using Apex.Serialization;
using UnityEngine;

namespace Cult.AI
{
    ///<summary>
    /// Scores if a person has a target on which the given interaction can be performed.
    ///</summary>
    public class HasTargetWhichCanBeInteracted : ContextualScorerBase
    {
        [ApexSerialization(defaultValue = false)]
        [FriendlyName("Not", "Set to true to inverse the logic of this scorer, e.g. instead of scoring when true, it scores when false.")]
        public bool not = false;

        [ApexSerialization(defaultValue = false)]
        [FriendlyName("Interaction Type", "Interaction which needs to be performed.")]
        public Interaction.Interactions interactionType = Interaction.Interactions.BlankInteraction;


        public override float Score(IAIContext context)
        {
            PersonContext personContext = (PersonContext)context;
            // A null Target returns early, before any relation lookup.
            if (personContext.personObject.Target != null
                && CheckIfInteractionCanBeDoneToThisOnMapObject(personContext.personObject, personContext.personObject.Target, interactionType))
            {
                return not ? 0f : score;
            }
            return not ? score : 0f;
        }

        /// <summary>
        /// Any HOSTILE bit selects the enemy list; any other relation uses the ally list. Both
        /// lists come from the target's descriptor.
        /// </summary>
        private bool CheckIfInteractionCanBeDoneToThisOnMapObject(OnMapObject mObj, OnMapObject target, Interaction.Interactions interactionType)
        {
            if ((mObj.GetRelation(target) & CultObject.CultRelation.HOSTILE) != 0)
            {
                return target.DescriptorOfThisObject.WhatEnenmyCanDoToMe.Contains(interactionType);
            }
            else
            {
                return target.DescriptorOfThisObject.WhatAllyCanDoToMe.Contains(interactionType);
            }
        }
    }
}
