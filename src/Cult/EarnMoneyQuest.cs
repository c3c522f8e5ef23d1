/*
 * Completes when enough people gather resources at a bank building. The bank is either assigned
 * directly or captured from the placement's first spawn, after which the callback unregisters
 * itself.
 */
using Sirenix.OdinInspector;
using UnityEngine;
using UnityEngine.Events;

namespace Cult
{
    public class EarnMoneyQuest : Quest
    {
        [Required]
        public BuildingPlacement buildingPlacement;
        public OnMapObject bank;
        /// <summary>
        /// Compared against the integer gather count, so 3 means at least three gatherers.
        /// </summary>
        public float howManyEarnersNeeded = 3;

        void Start()
        {
            base.Start();
            if (buildingPlacement != null)
            {
                buildingPlacement.Register(OnBuildingSpawned);
            }
        }

        private void OnBuildingSpawned(OnMapObject spawnedBuilding)
        {
            bank = spawnedBuilding;
            buildingPlacement.Unregister(OnBuildingSpawned);
        }

        /// <summary>
        /// Re-derives the placement from the bank's parent and doesn't call the base step.
        /// </summary>
        public override void UpdatePlacement()
        {
            buildingPlacement = bank.GetComponentInParent<BuildingPlacement>();
            
        }

        public override bool IsRealized()
        {
            return bank != null && bank.GetGatherResourcesPeopleCount() >= howManyEarnersNeeded;
        }
    }
}
