/*
 * Scores a person by whether its modifier controller holds at least one modifier of modifierType;
 * not swaps the two results.
 */
using System;
using Apex.AI;
using Apex.Serialization;

namespace Cult.AI
{
	public class HasModifierScorer : ContextualScorerBase
	{
		public override float Score(IAIContext context)
		{
			PersonContext personContext = (PersonContext)context;
			// Find returns the first match or null, so several modifiers of the same type count
			// the same as one.
			if (personContext.personObject.modifierController.modifiers.Find((Modifier x) => x.modifierType == this.modifierType) != null)
			{
				return (float)(this.not ? 0 : this.score);
			}
			return (float)(this.not ? this.score : 0);
		}

		[ApexSerialization(defaultValue = false)]
		[FriendlyName("Modifier Type")]
		public ModifierDescriptor.EModifierType modifierType;

		[ApexSerialization(defaultValue = false)]
		[FriendlyName("Not", "Set to true to inverse the logic of this scorer, e.g. instead of scoring when true, it scores when false.")]
		public bool not;
	}
}
