/*
 * Tracks a quest that counts as done once the local player's cult owns any building of the chosen
 * type. Clicking the quest steps the camera through every building of that type on the map, one
 * per click.
 */
using System.Collections.Generic;
using System.Linq;

namespace Cult
{
	public class ConquerBuildingOfTypeQuest : Quest
	{
		public BuildingTypeDescriptor.TypesOfBuildings buildingType;
		/// <summary>
		/// Filled from the local player on first use and kept for the object's lifetime.
		/// </summary>
		private Cult _localCult;
		private List<Building> _buildingsOnMap;

		private Cult LocalCult
		{
			get
			{
				if (_localCult == null)
				{
					_localCult = CGC.i.PlayersControler.localPlayer.Cult;
				}
				return _localCult;
			}
		}

		private List<Building> BuildingsOnMap
		{
			get
			{
				if (_buildingsOnMap == null)
				{
					// Built once on first use and never refreshed, so buildings of this type
					// created later are not in the cycle.
					_buildingsOnMap = CGC.i.PersonManager.Buildings.FindAll(building => building.BuildingType == buildingType);
				}
				return _buildingsOnMap;
			}
		}

		public override bool IsRealized()
		{
			bool result = LocalCult.buildings.Any(building => building.BuildingType == buildingType);
			return result;
		}

		public override void OnMousClickTrigger()
		{
			if (BuildingsOnMap != null && BuildingsOnMap.Count > 0)
			{
				CGC.i.PersonManager.GotoPersonPositionButDontChoose(BuildingsOnMap[currentShowingObject].gameObject);
				// With three buildings, successive clicks centre on indices 0, 1, 2, 0, …
				currentShowingObject = (currentShowingObject + 1) % BuildingsOnMap.Count;
			}
		}
	}
}
