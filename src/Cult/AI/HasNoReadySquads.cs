/*
 * Scores the computer player's squads, returning the configured score while its AI squads report
 * no ready squad and 0 otherwise.
 */
using Apex.AI;
using Apex.AI.Components;

namespace Cult.AI
{
	public class HasNoReadySquads : ContextualScorerBase
	{
		public HasNoReadySquads()
		{
		}

		public override float Score(IAIContext context)
		{
			NonHumanPlayerContext nonHumanPlayerContext = (NonHumanPlayerContext)context;
			ComputerPlayer computerPlayer = nonHumanPlayerContext.ComputerPlayer;
			return computerPlayer.aiSquads.HasNoReadySquads ? base.score : 0;
		}
	}
}
