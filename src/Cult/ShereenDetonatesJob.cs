/*
 * Kills the shereen unit, hides the temple and spawns two explosion prefabs, one at the temple
 * placement and one at shereen. The temple reference is replaced by whatever building the temple
 * placement spawns.
 */
using UnityEngine;
using Sirenix.OdinInspector;

namespace Cult
{
    public class ShereenDetonatesJob : Job
    {
        [Required]
        public OnMapObject shereen;
        [Required]
        public GameObject explosionPrefab;
        [Required]
        public GameObject explosionShereen;
        [Required]
        public GameObject temple;
        [Required]
        public BuildingPlacement templePlacement;

        private void Start()
        {
            if(templePlacement != null)
            {
                templePlacement.Register(OnBuildingSpawned);
            }
        }

        private void OnBuildingSpawned(OnMapObject spawnedBuilding)
        {
            temple = spawnedBuilding.gameObject;
            // The callback unregisters itself, so only the first spawned building becomes the
            // temple.
            templePlacement.Unregister(OnBuildingSpawned);
        }

        public override void UpdatePlacement()
        {
            // Rebuilds the placement reference from the nearest BuildingPlacement in the temple's
            // parent hierarchy.
            templePlacement = temple.GetComponentInParent<BuildingPlacement>();
        }

        public override void activate()
        {
            base.activate();

            // All four references must be set; otherwise activation does nothing beyond the base.
            if (shereen != null && temple != null && explosionPrefab != null && explosionShereen != null)
            {
                shereen.Die();
                temple.gameObject.SetActive(false);

                Instantiate(explosionPrefab, templePlacement.transform.position, Quaternion.identity);
                Instantiate(explosionShereen, shereen.transform.position, Quaternion.identity);
            }
        }
    }
}
