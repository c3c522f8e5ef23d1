/*
 * Scores on whether the person has a hidden identity, returning the score or 0, with the not flag
 * reversing which case scores.
 */
using Apex.AI;
using Apex.Serialization;

namespace Cult.AI
{
	public class IsHidden : ContextualScorerBase
	{
		[ApexSerialization]
		public bool not;

		public IsHidden()
		{
		}

		public override float Score(IAIContext context)
		{
			var personContext = (PersonContext)context;
			var personObject = personContext.personObject;

			if (personObject.HasHiddenIdentity)
			{
				return this.not ? 0 : score;
			}

			return this.not ? score : 0;
		}
	}
}
