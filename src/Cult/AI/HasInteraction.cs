/*
 * Scores a person when its active interaction has the configured type, or when it does not if _not
 * is set.
 */
using Apex.AI;
using Apex.Serialization;

namespace Cult.AI
{
	public class HasInteraction : ContextualScorerBase
	{
		public override float Score(IAIContext context)
		{
			PersonContext personContext = (PersonContext)context;
			Person person = personContext.personObject.person;
			// ActiveInteraction is read without a null check, so a person needs one when this
			// runs.
			bool hasInteractionType = person.ActiveInteraction.InteractionType == this._interactionType;
			if (this._not)
			{
				hasInteractionType = !hasInteractionType;
			}
			return hasInteractionType ? this.score : 0;
		}

		[ApexSerialization]
		private Interaction.Interactions _interactionType;

		[ApexSerialization]
		private bool _not;
	}
}
