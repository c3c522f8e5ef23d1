/*
 * Completes when every target building has been destroyed. Targets are held in the
 * buildingsToDestroy array. Each BuildingPlacement registered in Start puts its spawned building
 * into the first null slot, and the actions returned by registration are invoked in OnDestroy.
 * UpdatePlacement works the other way, adding the placement above each existing target to the
 * list.
 */
using System.Collections.Generic;
using System.Linq;
using Cult;
using Sirenix.OdinInspector;
using TMPro;
using UnityEngine;
using UnityEngine.Events;

namespace Cult
{
    public class DestroyBuildingQuest : Quest
    {
        [Required]
        [ValidateInput("ListValidationConditional", "Required field!!!")]
        public List<BuildingPlacement> buildingsToDestroyPlacements = new List<BuildingPlacement>();
        public OnMapObject[] buildingsToDestroy;

        private UnityAction _onDeinitialize;

        /// <summary>
        /// Passes when the placement list has no nulls and passes ListValidation. Otherwise it
        /// passes when the array has no nulls and passes ListOMOValidation.
        /// </summary>
        private bool ListValidationConditional(List<BuildingPlacement> list)
        {
            if (list.Any(member => member == null) || !ListValidation(list.Select(member => member.gameObject).ToList()))
            {
                if (!buildingsToDestroy.Any(member => member == null) && ListOMOValidation(buildingsToDestroy.ToList()))
                {
                    return true;
                }

                return false;
            }

            return true;
        }

        protected void Start()
        {
            foreach (var bp in buildingsToDestroyPlacements)
            {
                _onDeinitialize += bp.Register(OnBuildingToDestroySpawned);
            }

            base.Start();
        }

        /// <summary>
        /// Fills the first null slot, so [A, null] becomes [A, S]. When the array has no null slot,
        /// the spawned building isn't recorded.
        /// </summary>
        private void OnBuildingToDestroySpawned(OnMapObject spawnedBuilding)
        {
            for (int i = 0; i < buildingsToDestroy.Length; i++)
            {
                if (buildingsToDestroy[i] == null)
                {
                    buildingsToDestroy[i] = spawnedBuilding;
                    break;
                }
            }
        }

        /// <summary>
        /// Appends without checking for entries already present, then runs the base step.
        /// </summary>
        public override void UpdatePlacement()
        {
            foreach (var forWhoObject in buildingsToDestroy)
            {
                if (forWhoObject != null)
                {
                    var bp = forWhoObject.GetComponentInParent<BuildingPlacement>();
                    if (bp != null)
                    {
                        buildingsToDestroyPlacements.Add(bp);
                    }
                }
            }
            base.UpdatePlacement();
        }

        /// <summary>
        /// Null slots count as done, so an empty or all-null array returns true. The first target
        /// not yet destroyed returns false.
        /// </summary>
        public override bool IsRealized()
        {
            for (int i = 0; i < buildingsToDestroy.Length; i++)
            {
                if (buildingsToDestroy[i] != null)
                {
                    if (!buildingsToDestroy[i].destroyed)
                    {
                        return false;
                    }
                }
            }

            return true;
        }

        void OnDestroy()
        {
            _onDeinitialize?.Invoke();
        }
    }
}
