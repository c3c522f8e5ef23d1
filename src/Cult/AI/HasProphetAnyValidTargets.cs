/*
 * Scores a prophet by whether its target chooser finds any interactable target; not swaps the
 * score and zero.
 */
using Apex.AI;
using Apex.Serialization;

namespace Cult.AI
{
	public sealed class HasProphetAnyValidTargets : ContextualScorerBase
	{
		public override float Score(IAIContext context)
		{
			PersonContext personContext = (PersonContext)context;
			PersonObject personObject = personContext.personObject;
			// Non-prophets get zero even when not is set, so the inversion only applies to
			// prophets.
			if (!personObject.IsProphet)
			{
				return 0f;
			}
			bool hasValidTargets = personObject.TargetChooser.HasAnyInteractableTargets();
			if (this.not)
			{
				return hasValidTargets ? 0 : this.score;
			}
			return hasValidTargets ? this.score : 0;
		}

		[ApexSerialization]
		public bool not;
	}
}
