/*
 * Opens a gate and sends a unit to a target point, completing the job once the unit arrives. The
 * gate can be assigned directly or taken from the first building that the linked placement spawns.
 * Activation work opens the gate, records the start time and, when both the unit and the target
 * are set, starts tracking. Update issues the move order once after a delay and finishes through
 * the base activation on arrival.
 */
using Sirenix.OdinInspector;
using UnityEngine;
using UnityEngine.Events;

namespace Cult
{
    public class UnitOpensGateJob : JobDoneAfterLoad
    {
        [Required] public OnMapObject unit;
        public Gate gate;
        [Required] public GameObject targetPoint;
        [Required] public BuildingPlacement buildingPlacement;

        private float _jobStartedTime;
        private bool _orderGiven;

        public UnitOpensGateJob() { }

        private void Start()
        {
            if (buildingPlacement != null)
            {
                buildingPlacement.Register(OnBuildingSpawned);
            }
        }

        /// <summary>
        /// Takes the spawned building as the gate and unregisters at once, so only the first spawn
        /// is used.
        /// </summary>
        private void OnBuildingSpawned(OnMapObject spawnedBuilding)
        {
            gate = (Gate)spawnedBuilding;
            buildingPlacement.Unregister(OnBuildingSpawned);
        }

        public override void UpdatePlacement()
        {
            buildingPlacement = gate.GetComponentInParent<BuildingPlacement>();
        }

        protected override void MakeActivationJob()
        {
            if (gate != null)
            {
                gate.open();
            }
            _jobStartedTime = CGC.time;
            if (unit != null && targetPoint != null)
            {
                _jobStarted = true;
            }
        }

        private void Update()
        {
            if (_jobStarted && !activated)
            {
                // Waits 1.5 seconds of game time after the gate opens before giving the move
                // order; the flag makes the order be given only once.
                if (!_orderGiven && (CGC.time - _jobStartedTime) >= 1.5f)
                {
                    _orderGiven = true;
                    Person personObject = (unit as PersonObject).person;
                    personObject.OrderStrategy = new MoveToPositionStrategy(personObject, targetPoint.transform.position);
                }

                // A squared distance of 100 means the unit counts as arrived within 10 units of
                // the target.
                if ((unit.transform.position - targetPoint.transform.position).sqrMagnitude <= 100f)
                {
                    _jobStarted = false;
                    base.activate();
                }
            }
        }
    }
}
