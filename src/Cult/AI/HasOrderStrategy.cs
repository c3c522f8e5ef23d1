/*
 * Scores a person when an order strategy is set on it, meaning not null; with _not set, it scores
 * when none is set.
 */
using Apex.AI;
using Apex.Serialization;

namespace Cult.AI
{
	public class HasOrderStrategy : ContextualScorerBase
	{
		public override float Score(IAIContext context)
		{
			PersonContext personContext = (PersonContext)context;
			PersonObject personObject = personContext.personObject;
			bool hasOrderStrategy = personObject.person.OrderStrategy != null;
			if (this._not)
			{
				hasOrderStrategy = !hasOrderStrategy;
			}
			return hasOrderStrategy ? this.score : 0;
		}

		[ApexSerialization]
		private bool _not;
	}
}
