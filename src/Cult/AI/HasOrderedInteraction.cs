/*
 * Scores a person by whether an order interaction is set. SetOrderInteraction sets it,
 * SetOrderInteractionToNull clears it, and not swaps the score and zero.
 */
using Apex.AI;
using Apex.Serialization;

namespace Cult.AI
{
	internal sealed class HasOrderedInteraction : ContextualScorerBase
	{
		public override float Score(IAIContext context)
		{
			PersonContext personContext = (PersonContext)context;
			if (personContext.personObject.person.OrderInteraction != null)
			{
				return (float)(this.not ? 0 : this.score);
			}
			return (float)(this.not ? this.score : 0);
		}

		[ApexSerialization(defaultValue = false)]
		[FriendlyName("Not", "Set to true to inverse the logic of this scorer, e.g. instead of scoring when true, it scores when false.")]
		public bool not;
	}
}
