/*
 * Scores a candidate person by its isRobotic flag: score for robotic persons and zero otherwise,
 * swapped when not is set.
 */
using Apex.AI;
using Apex.Serialization;

namespace Cult
{
	public sealed class PersonIsRobotic : OptionScorerBase<PersonObject>
	{
		[ApexSerialization]
		public bool not;

		[ApexSerialization]
		public float score = 10.0f;

		public override float Score(IAIContext context, PersonObject person)
		{
			if (person.isRobotic)
			{
				return (not ? 0f : score);
			}
			return (not ? score : 0f);
		}
	}
}
