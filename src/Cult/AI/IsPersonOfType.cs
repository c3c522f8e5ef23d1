/*
 * Scores a person when its PersonType equals personType; not swaps the score and zero results.
 */
using Apex.AI;
using Apex.Serialization;

namespace Cult.AI
{
	public sealed class IsPersonOfType : ContextualScorerBase
	{
		public override float Score(IAIContext context)
		{
			PersonContext personContext = (PersonContext)context;
			if (personContext.personObject.PersonType == this.personType)
			{
				return (float)(this.not ? 0 : this.score);
			}
			return (float)(this.not ? this.score : 0);
		}

		[ApexSerialization]
		public EPersonType personType;

		[ApexSerialization]
		public bool not;
	}
}
