/*
 * Scores whether any unit type that the chosen action counteracts makes up more than a threshold
 * percentage of the observed fighting enemy army, with _not inverting the result.
 */
using Apex.AI;
using Apex.AI.Components;
using Apex.Serialization;

namespace Cult.AI
{
	public class IsSkillCounteractsEnemyArmy : ContextualScorerBase
	{
		[ApexSerialization]
		private ActionBase.PossibleActions _actionType;

		[ApexSerialization]
		private bool _not;

		[ApexSerialization]
		private int _unitIsDominatingInArmyPercentageThreshold = 40;

		public IsSkillCounteractsEnemyArmy()
		{
		}

		public override float Score(IAIContext context)
		{
			NonHumanPlayerContext nonHumanPlayerContext = (NonHumanPlayerContext)context;
			ComputerPlayer computerPlayer = nonHumanPlayerContext.ComputerPlayer;

			var observationsCount = computerPlayer.FightingEnemyUnitObservationsCount;
			ActionDescriptor actionDescription = GameFlowController.i.PrefabsManager.actionDescriptors.FindByType(_actionType);

			// With no observations the loop is skipped, which also avoids a division by zero, and
			// the negative result is returned.
			if (observationsCount > 0)
			{
				foreach (EPersonType personType in actionDescription.CounteractsUnits)
				{
					var unitObservationsOfType = computerPlayer.EnemyUnitObservationsCountOfType(personType);
					// Integer percentage: 5 of 12 observations gives 500 / 12 = 41, above the
					// default 40. The first type over the threshold returns at once.
					var percentageOfUnitType = (100 * unitObservationsOfType) / observationsCount;
					if (percentageOfUnitType > _unitIsDominatingInArmyPercentageThreshold)
					{
						return _not ? 0 : score;
					}
				}
			}

			return _not ? score : 0;
		}
	}
}
