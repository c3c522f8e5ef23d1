/*
 * Scores a candidate person by an exact match of its PersonType against typeOfPerson, returning
 * the configured score on a match and zero otherwise; not swaps the two.
 */
using Apex.AI;
using Apex.Serialization;

namespace Cult
{
	public sealed class CultPersonIsOfType : OptionScorerBase<PersonObject>
	{
		[ApexSerialization]
		public EPersonType typeOfPerson;

		[ApexSerialization(defaultValue = false)]
		[FriendlyName("Not", "Set to true to inverse the logic of this scorer, e.g. instead of scoring when true, it scores when false.")]
		public bool not;

		[ApexSerialization]
		public float score = 10.0f;

		public override float Score(IAIContext context, PersonObject person)
		{
			if (person.PersonType == typeOfPerson)
			{
				return (not ? 0f : score);
			}
			return (not ? score : 0f);
		}
	}
}
