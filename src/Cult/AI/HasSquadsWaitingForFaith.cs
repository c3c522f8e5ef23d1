/*
 * Scores whether more than _threshold of the computer player's AI squads are waiting for faith,
 * with _not inverting the outcome.
 */
using Apex.AI;
using Apex.AI.Components;
using Apex.Serialization;

namespace Cult.AI
{
	public class HasSquadsWaitingForFaith : ContextualScorerBase
	{
		[ApexSerialization]
		private bool _not;

		[ApexSerialization]
		private int _threshold;

		public HasSquadsWaitingForFaith()
		{
		}

		public override float Score(IAIContext context)
		{
			NonHumanPlayerContext nonHumanPlayerContext = (NonHumanPlayerContext)context;
			ComputerPlayer computerPlayer = nonHumanPlayerContext.ComputerPlayer;

			int squadsCount = computerPlayer.aiSquads.WaitingForFaithSquadsCount;

			// Strict comparison: a threshold of 0 needs at least one waiting squad, and a
			// threshold of 2 needs three.
			bool condition = squadsCount > _threshold;
			if (_not)
			{
				condition = !condition;
			}

			return condition ? base.score : 0;
		}
	}
}
