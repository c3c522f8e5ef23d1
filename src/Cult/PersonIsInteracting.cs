/*
 * Scores a candidate person by its IsInteracting flag, returning the configured score when it is
 * interacting and zero when it is not; not swaps the two.
 */
using Apex.AI;
using Apex.Serialization;

namespace Cult
{
	public sealed class PersonIsInteracting : OptionScorerBase<PersonObject>
	{
		[ApexSerialization(defaultValue = false)]
		[FriendlyName("Not", "Set to true to inverse the logic of this scorer, e.g. instead of scoring when true, it scores when false.")]
		public bool not;

		[ApexSerialization]
		public float score = 10.0f;

		public override float Score(IAIContext context, PersonObject person)
		{
			if (person.IsInteracting)
			{
				return (not ? 0f : score);
			}
			return (not ? score : 0f);
		}
	}
}
