/*
 * Opens every Gate in forWho2 when the activation job runs, or closes them when
 * closeInstedOfOpening is set. Buildings spawned at the listed placements are fed into forWho2
 * through registered callbacks, and each one fills the first empty slot before any append. All
 * registrations are undone when the component is disabled.
 */
using System.Collections.Generic;

namespace Cult
{
    using UnityEngine;
    using UnityEngine.Events;
    using System.Linq;

    public class OpenGatesJob : JobDoneAfterLoad
    {
        public bool closeInstedOfOpening;

        public List<BuildingPlacement> gatesPlacements = new List<BuildingPlacement>();
        public List<OnMapObject> forWho2;

        /// <summary>
        /// Gathers the unregister actions returned by each Register call, so that OnDisable can
        /// undo them all in a single invoke.
        /// </summary>
        private UnityAction _onDeinitialize;

        private void Start()
        {
            foreach (BuildingPlacement bP in gatesPlacements)
            {
                if(bP != null)
                {
                    _onDeinitialize += bP.Register(OnBuildingSpawned);
                }
            }
        }

        /// <summary>
        /// A null slot is filled first. For example, with [gateA, null] the spawned building takes
        /// index 1 instead of being appended as a third entry.
        /// </summary>
        private void OnBuildingSpawned(OnMapObject spawnedBuilding)
        {
            if(forWho2.Any(x => x == null))
            {
                for (int i = 0; i < forWho2.Count; i++)
                {
                    if(forWho2[i] == null)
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

        protected override void MakeActivationJob()
        {
            for (int i = 0; i < forWho2.Count; i++)
            {
                // Entries that are not Gate, including null slots, are ignored.
                Gate gate = forWho2[i] as Gate;
                if (gate != null)
                {
                    if (!closeInstedOfOpening)
                    {
                        gate.open();
                    }
                    else
                    {
                        gate.close();
                    }
                }
            }
            
        }

        private void OnDisable()
        {
            _onDeinitialize?.Invoke();
        }
    }

}
