/*
 * Scores the computer player's squad count against a threshold using the configured comparison
 * operator. The result is the full score or 0.
 */
using Apex.AI;
using Apex.AI.Components;
using Apex.Serialization;

namespace Cult.AI
{
	public sealed class HasSquadCount : ContextualScorerBase
	{
		[ApexSerialization]
		public CompareOperator comparison;

		[ApexSerialization]
		public int threshold;

		[ApexSerialization(defaultValue = false)]
		public bool ignoreDefaultGroup;

		public HasSquadCount()
		{
		}

		public override float Score(IAIContext context)
		{
			NonHumanPlayerContext nonHumanPlayerContext = (NonHumanPlayerContext)context;
			ComputerPlayer computerPlayer = nonHumanPlayerContext.ComputerPlayer;
			int squadCount = computerPlayer.Squads.Count;

			// Subtracts one for the default group, so 4 squads are compared as 3.
			if(ignoreDefaultGroup)
			{
				squadCount--;
			}

			if (CultUtils.IsOperatorTrue(this.comparison, squadCount, this.threshold))
			{
				return this.score;
			}

			return 0;
		}
	}
}
