/*
 * Scores whether the opponent owns more than a threshold percentage of the map's interactable
 * buildings, with _not inverting the result.
 */
using Apex.AI;
using Apex.AI.Components;
using Apex.Serialization;

namespace Cult.AI
{
	public class HasOpponentPercentageOfMap : ContextualScorerBase
	{
		[ApexSerialization]
		private int _threshold;

		[ApexSerialization]
		private bool _not;

		public HasOpponentPercentageOfMap()
		{
		}

		public override float Score(IAIContext context)
		{
			NonHumanPlayerContext nonHumanPlayerContext = (NonHumanPlayerContext)context;

			ComputerPlayer computerPlayer = nonHumanPlayerContext.ComputerPlayer;
			Player opponentPlayer = computerPlayer.OppositePlayer;

			int mapBuildingCount = CGC.i.PersonManager.InteractableBuildingsCount;
			int opponentBuildingsCount = opponentPlayer.Cult.BuildingsCount;
			// Integer arithmetic truncates: 7 opponent buildings of 30 gives 700 / 30 = 23
			// percent, which passes a threshold of 20 but not 23, since the test below is strict.
			int percentageOfMap = opponentBuildingsCount * 100 / mapBuildingCount;

			var condition = percentageOfMap > _threshold;
			if (_not)
			{
				condition = !condition;
			}

			return condition ? base.score : 0;
		}
	}
}
