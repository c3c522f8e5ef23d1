/*
 * Scores a person as dead when IsDead reports so; not swaps the score and zero.
 */
using Apex.AI;
using Apex.Serialization;

namespace Cult.AI
{
	public class IsPersonDead : ContextualScorerBase
	{
		public override float Score(IAIContext context)
		{
			PersonContext personContext = (PersonContext)context;
			PersonObject personObject = personContext.personObject;
			// A context without a person object counts as dead, so with not set it yields zero.
			if (personObject == null || personObject.IsDead())
			{
				return (float)(this.not ? 0 : this.score);
			}
			return (float)(this.not ? this.score : 0);
		}

		[ApexSerialization(defaultValue = false)]
		[FriendlyName("Not", "Set to true to inverse the logic of this scorer, e.g. instead of scoring when true, it scores when false.")]
		public bool not;
	}
}
