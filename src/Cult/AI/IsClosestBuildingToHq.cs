/*
 * Option scorer over buildings that gives its own serialized score, 100 by default, only to the
 * building that the computer player's cult reports as closest to its HQ for the chosen type; every
 * other building gets 0.
 */
using Apex.AI;
using Apex.AI.Components;
using Apex.Serialization;

namespace Cult.AI
{
	// Flag is true if given building is closest to HeadQuarter
	public class IsClosestBuildingToHq : IOptionScorer<Building>, ICanBeDisabled
	{
		[ApexSerialization]
		private EClosestBuildingToHqType _buildingType;

		[ApexSerialization]
		private float score = 100;

		public bool isDisabled { get; set; }

		public float Score(IAIContext context, Building building)
		{
			NonHumanPlayerContext nonHumanPlayerContext = (NonHumanPlayerContext)context;

			Cult cult = nonHumanPlayerContext.ComputerPlayer.Cult;

			Building closesBuilding = cult.ClosestBuildingToHq(_buildingType);

			var condition = building == closesBuilding;
			return condition ? this.score : 0;
		}
	}
}
