/*
 * Scores a person by whether its spatial awareness reports any possible target for its
 * interactions, returning the configured score or zero.
 */
using Apex.AI;
using Apex.Serialization;

namespace Cult.AI
{
	public sealed class CommonOpportunityScorer : ContextualScorerBase
	{
		public override float Score(IAIContext context)
		{
			PersonContext personContext = (PersonContext)context;
			PersonObject personObject = personContext.personObject;
			bool hasPossibleTargets = personObject.SpatialAwareness.HasAnyPossibleTargets(personObject.MyInteractions);
			// With not set the result flips: zero when targets exist, and the score when none do.
			if (this.not)
			{
				return hasPossibleTargets ? 0 : this.score;
			}
			return hasPossibleTargets ? this.score : 0;
		}

		[ApexSerialization]
		public bool not;
	}
}
