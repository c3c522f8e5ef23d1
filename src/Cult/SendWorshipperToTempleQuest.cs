/*
 * Waits for a building placement to spawn its temple. The quest counts as realized once at least
 * one person gathers resources at that temple.
 */
using Sirenix.OdinInspector;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;


namespace Cult
{
	public class SendWorshipperToTempleQuest : Quest 
	{
		public OnMapObject temple;

		[Required]
		public BuildingPlacement buildingPlacement;

		private void Start()
		{
			base.Start();
			if (buildingPlacement != null)
			{
				buildingPlacement.Register(OnBuildingSpawned);
			}
		}

		private void OnBuildingSpawned(OnMapObject spawnedBuilding)
		{
			temple = spawnedBuilding;
			// Unregistering here keeps only the first spawned building as the temple.
			buildingPlacement.Unregister(OnBuildingSpawned);
		}

		public override void UpdatePlacement()
		{
			// The placement is re-derived from the temple's parents before the base placement
			// update runs.
			buildingPlacement = temple.GetComponentInParent<BuildingPlacement>();
			base.UpdatePlacement();
		}

		public override bool IsRealized()
		{
			return temple != null && temple.GetGatherResourcesPeopleCount() > 0;
		}
	}
}
