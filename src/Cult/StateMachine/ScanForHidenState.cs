/*
 * Idle state that reveals nearby hostile persons with hidden identity. Every 0.2 seconds it scans
 * hostiles and forces those within the detection distance to be visible. Each frame it releases
 * tracked persons that have moved out of range. Leaving the state releases every tracked person.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Cult.StateMachine
{
    public class ScanForHidenState : IdleState
    {
        public ScanForHidenState()
        {
        }


        private float _sqrHideInCrowdDetectionDistance;
        private float _lastScanTime;
        /// <summary>
        /// Scan period in seconds of Time.timeSinceLevelLoad.
        /// </summary>
        private const float SCAN_INTERVAL = 0.2f;
        /// <summary>
        /// Persons this state is currently forcing visible; each person appears at most once.
        /// </summary>
        private List<PersonObject> _visibleStelthers = new List<PersonObject>();



        /// <summary>
        /// Empty, replacing the base Activate.
        /// </summary>
        public override void Activate() { }
        public override void OnStateEnter()
        {
            base.OnStateEnter();
            // The squared distance is cached on entry, so changes made while in this state are not
            // picked up.
            _sqrHideInCrowdDetectionDistance = GameFlowController.i.GameMechanicsParameters.distances.SqrHideInCrowdDetectionDistance;
        }

        public override void Update()
        {

           
            if (Time.timeSinceLevelLoad - _lastScanTime > SCAN_INTERVAL)
            {
                _lastScanTime = Time.timeSinceLevelLoad;
                foreach (OnMapObject unit in actingPersonObject.SpatialAwareness.Hostile)
                {
                    PersonObject person = unit as PersonObject;
                    if (person != null && person.HasHiddenIdentity)
                    {
                        // Persons already tracked are skipped so visibility is forced only once
                        // per entry into range.
                        if (!_visibleStelthers.Contains(person) && IsUnitInDetectionDistance(person))
                        {
                            person.ForceStealtherToBeVisible();
                            _visibleStelthers.Add(person);
                        }
                    }
                }
            }

            // The loop walks backward so removals do not shift entries that are still unchecked.
            for (int i = _visibleStelthers.Count - 1; i >= 0; i--)
            {
                // A null entry is dropped and ends this frame's pass; the rest are checked next
                // frame.
                if (_visibleStelthers[i] == null)
                {
                    _visibleStelthers.Remove(_visibleStelthers[i]);
                    break;
                }
                if (!IsUnitInDetectionDistance(_visibleStelthers[i]))
                {
                    _visibleStelthers[i].StopForcingStealtherVisibility();
                    _visibleStelthers.Remove(_visibleStelthers[i]);
                }
            }
        }

        private bool IsUnitInDetectionDistance(PersonObject unit)
        {
            // Compares squared lengths: with a squared limit of 25, an offset of (3,4) gives 9 +
            // 16 = 25 and is detected.
            return (unit.Position - actingPersonObject.Position).sqrMagnitude <= _sqrHideInCrowdDetectionDistance;
        }

        public override void OnStateExit()
        {
            // Releases every tracked person so none stays forced visible after the state ends.
            for (int i = _visibleStelthers.Count - 1; i >= 0; i--)
            {
                _visibleStelthers[i].StopForcingStealtherVisibility();
                _visibleStelthers.Remove(_visibleStelthers[i]);
            }
        }


    }
}
