/*
 * Scores a candidate person by whether the cult of the person in the context can convert it, so
 * the context must be a PersonContext; not swaps score and zero.
 */
using Apex.AI;
using Apex.Serialization;
using Cult.AI;

namespace Cult
{
	public sealed class PersonCanBeConverted : OptionScorerBase<PersonObject>
	{
		[ApexSerialization(defaultValue = false)]
		[FriendlyName("Not", "Set to true to inverse the logic of this scorer, e.g. instead of scoring when true, it scores when false.")]
		public bool not;

		[ApexSerialization]
		public float score = 10.0f;

		public override float Score(IAIContext context, PersonObject person)
		{
			var personObject = ((global::Cult.AI.PersonContext)context).personObject;
			if (person.CanBeConverted(personObject.Cult))
			{
				return (not ? 0f : score);
			}
			return (not ? score : 0f);
		}
	}
}
