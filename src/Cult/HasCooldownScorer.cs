/*
 * Scores a person whose action of actionType is on cooldown, or one whose action is ready when not
 * is set.
 */
using Apex.AI;
using Apex.Serialization;

namespace Cult
{
	public sealed class HasCooldownScorer : ContextualScorerBase
	{
		public override float Score(IAIContext context)
		{
			global::Cult.AI.PersonContext personContext = (global::Cult.AI.PersonContext)context;
			PersonObject personObject = personContext.personObject;
			// GetAction's result is used without a null check, so the person needs an action of
			// this type.
			ActionBase action = personObject.GetAction(this.actionType);
			bool isOnCooldown = action.IsOnCooldown;
			if (this.not)
			{
				isOnCooldown = !isOnCooldown;
			}
			return (float)(isOnCooldown ? this.score : 0);
		}

		[ApexSerialization(defaultValue = false)]
		[FriendlyName("Not", "Set to true to inverse the logic of this scorer, e.g. instead of scoring when true, it scores when false.")]
		public bool not;

		[ApexSerialization]
		private ActionBase.PossibleActions actionType;
	}
}
