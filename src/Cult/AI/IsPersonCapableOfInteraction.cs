/*
 * Scores a person by whether its type descriptor lists interactionType among the interactions it
 * can perform; not swaps the score and zero.
 */
using System;
using Apex.AI;
using Apex.Serialization;

namespace Cult.AI
{
	public sealed class IsPersonCapableOfInteraction : ContextualScorerBase
	{
		public override float Score(IAIContext context)
		{
			PersonContext personContext = (PersonContext)context;
			// The descriptor is cast with as, so this relies on persons carrying a
			// PersonTypeDescriptor; a null result would throw on the member access.
			if ((personContext.personObject.DescriptorOfThisObject as PersonTypeDescriptor).WhatCanIDo.Contains(this.interactionType))
			{
				return (float)(this.not ? 0 : this.score);
			}
			return (float)(this.not ? this.score : 0);
		}

		[ApexSerialization]
		public Interaction.Interactions interactionType;

		[ApexSerialization(defaultValue = false)]
		[FriendlyName("Not", "Set to true to inverse the logic of this scorer, e.g. instead of scoring when true, it scores when false.")]
		public bool not;
	}
}
