/*
 * Scores on the person's IsApproachingToExecuteAction flag, returning the score when it is set and
 * 0 otherwise; _not swaps the two outcomes.
 */
using Apex.AI;
using Apex.AI.Components;
using Apex.Serialization;

namespace Cult.AI
{
	public class IsApproachingToActionExecution : ContextualScorerBase
	{
		[ApexSerialization]
		private bool _not;

		public IsApproachingToActionExecution()
		{
		}

		public override float Score(IAIContext context)
		{
			PersonContext personContext = (PersonContext)context;
			var personObject = personContext.personObject;

			if (personObject.IsApproachingToExecuteAction)
			{
				return _not ? 0 : score;
			}

			return _not ? score : 0;
		}
	}
}
