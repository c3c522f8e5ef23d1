/*
 * Gives the score in every case except a Conquer order with either no target or a target in the
 * person's own cult, which scores zero.
 */
using Apex.AI;
using Cult;
using Cult.AI;

public class HackerOpportunityScorer : ContextualScorerBase
{
	public override float Score(IAIContext context)
	{
		PersonContext personContext = (PersonContext)context;
		PersonObject personObject = personContext.personObject;
		if (personObject.AIOrder == OrderType.Conquer)
		{
			if (personObject.Target == null || personObject.Cult == personObject.Target.Cult)
			{
				return 0f;
			}
		}
		return (float)this.score;
	}
}
