/*
 * Scores whether the computer player has at least one ready squad of the configured
 * specialization, with _not inverting the result.
 */
using Apex.AI;
using Apex.AI.Components;
using Apex.Serialization;

namespace Cult.AI
{
	public class HasReadySquadWithSpecialization : ContextualScorerBase
	{
		[ApexSerialization]
		private ESquadSpecialization _squadSpecialization;

		[ApexSerialization]
		private bool _not;

		public HasReadySquadWithSpecialization()
		{
		}

		public override float Score(IAIContext context)
		{
			NonHumanPlayerContext nonHumanPlayerContext = (NonHumanPlayerContext)context;
			ComputerPlayer computerPlayer = nonHumanPlayerContext.ComputerPlayer;

			// Only null versus non-null matters here; which ready squad comes back is not used.
			AiSquad squad = computerPlayer.aiSquads.FirstReadySquadWith(_squadSpecialization);

			if (squad != null)
			{
				return _not ? 0 : base.score;
			}

			return _not ? base.score : 0;
		}
	}
}
