/*
 * Starts the context's opportunity wait window at the current time.
 */
using Apex.AI;

namespace Cult.AI
{
	public class WaitForOpportunity : Apex.AI.ActionBase
	{
		public override void Execute(IAIContext context)
		{
			((PersonContext)context).WaitForOpportunity();
		}
	}
}
