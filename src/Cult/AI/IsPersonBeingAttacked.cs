/*
 * Scores a person by its beingAttacked flag: the score when the flag is set and zero otherwise, or
 * the reverse when not is set.
 */
using Apex.AI;
using Apex.Serialization;

namespace Cult.AI
{
	public sealed class IsPersonBeingAttacked : ContextualScorerBase
	{
		public override float Score(IAIContext context)
		{
			PersonObject personObject = ((PersonContext)context).personObject;
			bool beenAttacked = personObject.beingAttacked;
			if (beenAttacked)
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
