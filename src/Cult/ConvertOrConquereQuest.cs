/*
 * Tracks target buildings that the local player must bring into their cult. Targets come from
 * forWho2 directly, or from BuildingPlacement entries whose spawn callbacks put the spawned
 * building into a free slot of forWho2 or append it. IsRealized counts the living targets already
 * in the local cult, copies that count to the prototype and the quest panel, and succeeds when no
 * living target belongs to another cult. isFailed reports failure as soon as any target is
 * missing, dead or outside the local cult. The unregister actions collected in Start are invoked
 * in OnDestroy.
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
    public class ConvertOrConquereQuest : Quest
    {
        [ValidateInput("ListValidationConditional", "Required field!!!")]
        [Required]
        public List<BuildingPlacement> forWhoBuildingPlacements = new List<BuildingPlacement>();
        public List<OnMapObject> forWho2;
        /// <summary>
        /// Holds the number of living targets in the local player's cult as of the last IsRealized
        /// call.
        /// </summary>
        internal int convertedCounter = 0;

        private UnityAction _onDeinitialize;

        /// <summary>
        /// Set in Start from the placement count, so targets appended to forWho2 later don't change
        /// it. The panel counter is shown only when this is above 1.
        /// </summary>
        private int _neededAmount;
        

        /// <summary>
        /// Inspector check that passes when the placement list has no null entries and passes
        /// ListValidation. Failing that, it passes when forWho2 has no null entries and passes
        /// ListValidation on their game objects.
        /// </summary>
        private bool ListValidationConditional(List<BuildingPlacement> list)
        {
            if (list.Any(member => member == null) || !ListValidation(list.Select(member => member.gameObject).ToList()))
            {
                if (!forWho2.Any(member => member == null) && ListValidation(forWho2.Select(member => member.gameObject).ToList()))
                {
                    return true;
                }

                return false;
            }

            return true;
        }
        // Start is called before the first frame update
        void Start()
        {
            foreach (var bp in forWhoBuildingPlacements)
            {
                if (bp != null)
                {
                    // Each action returned by Register is combined into _onDeinitialize, which is
                    // invoked in OnDestroy.
                    _onDeinitialize += bp.Register(OnForWhoBuildingSpawned);
                }
            }

            // The count is taken from the list itself, so null placements that were skipped above
            // still count.
            _neededAmount = forWhoBuildingPlacements.Count;
            base.Start();
        }

        /// <summary>
        /// Fills the first null slot of forWho2, or appends when there is none. For example, [A,
        /// null, null] becomes [A, S, null].
        /// </summary>
        private void OnForWhoBuildingSpawned(OnMapObject spawnedBuilding)
        {
            if (forWho2.Any(x => x == null))
            {
                for (int i = 0; i < forWho2.Count; i++)
                {
                    if (forWho2[i] == null)
                    {
                        forWho2[i] = spawnedBuilding;
                        break;
                    }
                }
            }
            else
            {
                forWho2.Add(spawnedBuilding);
            }
        }

        /// <summary>
        /// Adds the BuildingPlacement above each non-null target without checking for entries
        /// already present, then runs the base step.
        /// </summary>
        public override void UpdatePlacement()
        {
            foreach (var forWhoObject in forWho2)
            {
                if (forWhoObject != null)
                {
                    var bp = forWhoObject.GetComponentInParent<BuildingPlacement>();
                    if (bp != null)
                    {
                        forWhoBuildingPlacements.Add(bp);
                    }
                }
            }
            base.UpdatePlacement();
        }

        public override bool IsRealized()
        {
            bool allConverted = true;
            int destroyedBuildings = 0;
            // Null and dead entries neither block success nor add to the count. For example, one
            // converted, one dead and one foreign target give a count of 1 and return false.
            for (int i = 0; i < forWho2.Count; i++)
            {
                if (forWho2[i] != null && !forWho2[i].IsDead())
                {
                    if (forWho2[i].Cult != CGC.i.PlayersControler.localPlayer.Cult)
                    {
                        allConverted = false;
                    }
                    else
                    {
                        destroyedBuildings++;
                    }
                }
            }

            convertedCounter = destroyedBuildings;
            // Gives the prototype the same count as this instance.
            if (myPrototype != null)
            {
                (myPrototype as ConvertOrConquereQuest).convertedCounter = destroyedBuildings;
            }

            if (_neededAmount > 1 && myQuestPanel != null)
            {
                myQuestPanel.UpdateCounter(convertedCounter, _neededAmount);
            }

            return allConverted;
        }

        /// <summary>
        /// Returns true at the first null, dead or unconverted entry. An empty list returns false.
        /// </summary>
        public override bool isFailed(Player p)
        {
            // if forWho is destroyed
            for (int i = 0; i < forWho2.Count; i++)
            {
                if (forWho2[i] == null)
                {
                    return true;
                }
                else if (forWho2[i].IsDead())
                {
                    return true;
                }
                else if (forWho2[i].Cult != CGC.i.PlayersControler.localPlayer.Cult)
                {
                    return true;
                }
            }

            return false;
        }

        void OnDestroy()
        {
            _onDeinitialize?.Invoke();
        }
    }
}
