/*
 * Scores a person while its context is inside the wait window started by the WaitForOpportunity
 * action; _not inverts the result.
 */
using Apex.AI;
using Apex.Serialization;

namespace Cult.AI
{
	public class IsWaitingForOpportunity : ContextualScorerBase
	{
		public override float Score(IAIContext context)
		{
			PersonContext personContext = (PersonContext)context;
			bool isWaiting = personContext.IsWaitingForOpportunity;
			if (this._not)
			{
				isWaiting = !isWaiting;
			}
			return isWaiting ? this.score : 0;
		}

		[ApexSerialization]
		private bool _not;
	}
}
