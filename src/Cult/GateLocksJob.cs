/*
 * Closes a set of gates when the job activates, and again when a save with the job activated is
 * loaded. Start registers a callback with each gate placement to collect the Gate that spawns
 * there. OnDestroy runs the callbacks that those Register calls returned.
 */
using Sirenix.OdinInspector;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace Cult
{
    public class GateLocksJob : JobDoneAfterLoad
    {
        private UnityAction _onDeinitialize;
        [Required][ValidateInput("BPListValidation", "Required field!!!", InfoMessageType.Error)]
        public List<BuildingPlacement> gatePlacements = new List<BuildingPlacement>();
        private List<Gate> _gateObjects = new List<Gate>();
        //has to be run on start not for every start of jobs list,
        //but only for start of the whole scene
        private void Start()
        {
            foreach (BuildingPlacement gatePlacement in gatePlacements)
            {
                if (gatePlacement != null)
                {
                    // Each Register call returns a UnityAction, and += chains them into one
                    // delegate so OnDestroy can call them all at once.
                    _onDeinitialize += gatePlacement.Register(OnGateSpawned);
                }
            }
        }

        private void OnGateSpawned(OnMapObject spawnedMapObject)
        {
            Gate gate = spawnedMapObject as Gate;
            if (gate != null)
            {
                _gateObjects.Add(gate);
            }
        }

        protected override void MakeActivationJob()
        {
            // Only gates already collected are closed; a gate spawned after activation is added to
            // the list but not closed by this job. Destroyed gates fail the Unity null check and
            // are skipped.
            foreach (Gate gate in _gateObjects)
            {
                if (gate != null)
                {
                    gate.close();
                }
            }
        }

        private void OnDestroy()
        {
            if (_onDeinitialize != null)
            {
                _onDeinitialize();
            }
        }
       
    }        
}
