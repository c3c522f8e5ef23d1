/*
 * Builds a new interaction of interactionType for the person through the interaction factory and
 * stores it as the person's order interaction, replacing any earlier one.
 */
using System;
using Apex.AI;
using Apex.Serialization;

namespace Cult.AI
{
	public sealed class SetOrderInteraction : Apex.AI.ActionBase
	{
		public override void Execute(IAIContext context)
		{
			PersonContext personContext = (PersonContext)context;
			Interaction interaction = Interaction.InteractionFactory(this.interactionType, personContext.personObject);
			personContext.personObject.person.OrderInteraction = interaction;
		}

		[ApexSerialization(defaultValue = false)]
		[FriendlyName("Interaction Type", "Interaction which needs to be performed.")]
		public Interaction.Interactions interactionType = Interaction.Interactions.BlankInteraction;
	}
}
