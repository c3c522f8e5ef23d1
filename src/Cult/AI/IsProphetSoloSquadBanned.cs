/*
 * Scores directly on the computer player's IsProphetSoloSquadBanned flag: the configured score
 * when the flag, after optional inversion by _not, is true, and 0 otherwise.
 */
using Apex.AI;
using Apex.AI.Components;
using Apex.Serialization;

namespace Cult.AI
{
	public class IsProphetSoloSquadBanned : ContextualScorerBase
	{
		[ApexSerialization]
		private bool _not;

		public IsProphetSoloSquadBanned()
		{
		}

		public override float Score(IAIContext context)
		{
			NonHumanPlayerContext nonHumanPlayerContext = (NonHumanPlayerContext)context;
			ComputerPlayer computerPlayer = nonHumanPlayerContext.ComputerPlayer;
			bool condition = computerPlayer.IsProphetSoloSquadBanned;

			if (_not)
			{
				condition = !condition;
			}

			return condition ? base.score : 0;
		}
	}
}
