/*
 * Scores on the person's IsDuringActionExecution flag: the score while it is set and 0 otherwise,
 * with _not swapping the two.
 */
using Apex.AI;
using Apex.AI.Components;
using Apex.Serialization;

namespace Cult.AI
{
	public class IsDuringActionExecution : ContextualScorerBase
	{
		[ApexSerialization]
		private bool _not;

		public IsDuringActionExecution()
		{
		}

		public override float Score(IAIContext context)
		{
			PersonContext personContext = (PersonContext)context;
			
			var executing = personContext.personObject.IsDuringActionExecution;
			if (executing)
			{
				return _not ? 0 : score;
			}

			return _not ? score : 0;
		}
	}
}
