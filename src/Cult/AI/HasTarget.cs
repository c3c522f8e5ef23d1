/*
 * Scores a person by whether it currently has a target object; not swaps the score and zero
 * results.
 */
using Apex.AI;
using Apex.Serialization;

namespace Cult.AI
{
	internal sealed class HasTarget : ContextualScorerBase
	{
		public override float Score(IAIContext context)
		{
			PersonContext personContext = (PersonContext)context;
			if (personContext.personObject.Target != null)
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
