/*
 * Tracks a building to be conquered, which it learns from a placement callback, and ends the
 * tutorial when that building belongs to the local player's cult. Start registers
 * OnBuildingSpawned; the first spawned building is stored and the callback is removed at once.
 * OnDestroy removes it again in case no building ever spawned.
 */
using Sirenix.OdinInspector;
using UnityEngine;
using UnityEngine.Events;

namespace Cult
{
	public class ConquerTutorialJob : TutorialJob
	{
		public OnMapObject buildingToConquer;
		[Required]
		public BuildingPlacement buildingPlacement;

		private void Start()
		{
			if (buildingPlacement != null)
			{
				buildingPlacement.Register(OnBuildingSpawned);
			}
		}

		private void OnBuildingSpawned(OnMapObject spawnedBuilding)
		{
			this.buildingToConquer = spawnedBuilding;
			this.buildingPlacement.Unregister(OnBuildingSpawned);
		}

		public override void UpdatePlacement()
		{
			// Re-reads the placement from the building's parents, so buildingToConquer must
			// already be set when this is called.
			buildingPlacement = buildingToConquer.GetComponentInParent<BuildingPlacement>();
		}

		public override void activate()
		{
			// The spawned building becomes the tutorial target, so buildingToConquer must be set
			// before activation.
			tutorialOnMapObject = buildingToConquer;
			SpawnAndInitializePointers(tutorialOnMapObject.transform, tutorialOnMapObject.transform);
			base.activate();
		}

		protected override void CheckIfTutorialDone()
		{
			if (buildingToConquer != null && buildingToConquer.Cult == CGC.i.PlayersControler.localPlayer.Cult)
			{
				FinishTutorial();
			}
		}
		
		protected override void UpdateTutorial(){}

		private void OnDestroy()
		{
			if (buildingPlacement != null)
			{
				buildingPlacement.Unregister (OnBuildingSpawned);
			}
		}
	}
}
