using Apex.AI;
using Apex.Serialization;

namespace Cult.AI
{
	/// <summary>
	/// Scores during the wait window that was started by the WaitForOpportunity action.
	/// </summary>
	public class IsWaitingForOpportunity : ContextualScorerBase
	{
		public override float Score(IAIContext context)
		{
			PersonContext personContext = (PersonContext)context;
			bool flag = personContext.IsWaitingForOpportunity;
			if (this._not)
			{
				flag = !flag;
			}
			return (float)(flag ? this.score : 0);
		}

		[ApexSerialization]
		private bool _not;
	}
}
