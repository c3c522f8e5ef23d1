/*
 * Scores whether the context's AI squad is the computer player's solo prophet squad, with _not
 * inverting the result.
 */
using Apex.AI;
using Apex.AI.Components;
using Apex.Serialization;

namespace Cult.AI
{
	public class IsInProphetSoloSquad : ContextualScorerBase
	{
		[ApexSerialization]
		private bool _not;

		public IsInProphetSoloSquad()
		{
		}

		public override float Score(IAIContext context)
		{
			NonHumanPlayerContext nonHumanPlayerContext = (NonHumanPlayerContext)context;

			AiSquad aiSquad = nonHumanPlayerContext.AiSquad;
			AiSquad soloProphetSquad = nonHumanPlayerContext.ComputerPlayer.SoloProphetSquad;

			// The null check keeps a missing squad from matching when no solo prophet squad exists
			// either.
			var condition = aiSquad != null && aiSquad == soloProphetSquad;
			if (_not)
			{
				condition = !condition;
			}

			return condition ? base.score : 0;
		}
	}
}
