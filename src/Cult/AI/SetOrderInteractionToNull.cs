/*
 * Clears the person's order interaction, so HasOrderedInteraction stops matching.
 */
using Apex.AI;

namespace Cult.AI
{
	internal sealed class SetOrderInteractionToNull : Apex.AI.ActionBase
	{
		public override void Execute(IAIContext context)
		{
			((PersonContext)context).personObject.person.OrderInteraction = null;
		}
	}
}
