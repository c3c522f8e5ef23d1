/*
 * Moves a group of persons to a point, either as one squad ordered by the local player or as
 * separate move orders. Both paths collect the persons into _personsGroup. During a cutscene, a
 * safety teleport is armed and the job registers with the story controller; after
 * timeForSafetyTeleport seconds, Update teleports stragglers to the point. Other code can shrink
 * or cancel that teleport.
 */
using Cult.LevelBuilding;
using Sirenix.OdinInspector;
using System.Collections.Generic;
using UnityEngine;

namespace Cult
{
    public class GroupGoToPointJob : Job
    {
        [Required]
        [ValidateInput("ListOMOValidation", "Required field!!!", InfoMessageType.Error)]
        public List<OnMapObject> group;
        public GameObject point;
        public bool holdFormation;
        private bool _safetyTeleport;
        private float _safetyTeleportActivationTime;
        public float timeForSafetyTeleport = 10f;
        /// <summary>
        /// Persons the safety teleport checks; filled by the non-formation path and by each
        /// InitializeSquad call.
        /// </summary>
        private List<PersonObject> _personsGroup = new List<PersonObject>();

        public override void activate()
        {
            base.activate();
            // base.activate has already run, so when point is null the job completes without
            // moving anyone.
            if (point != null)
            {

                Vector3 positionToMove = point.transform.position;

                if (holdFormation)
                {                    
                    // In formation mode the whole group goes as one Squad to OrderNewDestination,
                    // instead of each person getting a MoveToPositionStrategy.
                    Squad groupSquad = InitializeSquad();
                    CGC.i.PlayersControler.localPlayer.OrderNewDestination(positionToMove, groupSquad, false, false);                    
                }
                else
                {
                    foreach (var item in group)
                    {                        
                        PersonObject person = item as PersonObject;
                        if (person != null)
                        {
                            _personsGroup.Add(person);
                            person.ResetTarget();
                            // Persons in siege mode are not given EnableMovement here, but they
                            // still receive the move strategy.
                            if (person.actionSettings.IsInSiegeMode == false)
                            {
                                person.MovementCommander.EnableMovement();
                            }
                            person.person.OrderStrategy = new MoveToPositionStrategy(person.person, positionToMove);
                            
                        }
                    }
                }


                if (CutsceneController.instance.duringCutscene)
                {
                    _safetyTeleport = true;
                    _safetyTeleportActivationTime = CGC.time;
                    CGC.i.StoryControler.RegisterGroupGoToPointJob(this, _personsGroup);
                }
                
            }
        }

        /// <summary>
        /// Builds a new Squad for the local cult from the non-null PersonObject entries of group,
        /// resetting their targets and enabling movement for those outside siege mode. Each call
        /// also appends these persons to _personsGroup.
        /// </summary>
        internal Squad InitializeSquad()
        {
            Cult localCult = CGC.i.PlayersControler.localPlayer.Cult;
            Squad groupSquad = new Squad(localCult);
            foreach (var item in group)
            {
                if (item != null)
                {
                    PersonObject person = item as PersonObject;
                    if (person != null)
                    {
                        _personsGroup.Add(person);
                        person.ResetTarget();
                        if (person.actionSettings.IsInSiegeMode == false)
                        {
                            person.MovementCommander.EnableMovement();
                        }
                        groupSquad.TryToAdd(item);
                    }
                }
            }
            return groupSquad;
        }

        private void Update()
        {
            if (_safetyTeleport == true)
            {
                // The comparison is strict: with the default of 10, the teleport fires on the
                // first Update more than 10 seconds after activation.
                if (CGC.time - _safetyTeleportActivationTime > timeForSafetyTeleport)
                {
                    CGC.i.StoryControler.UnregisterGoToPointJob(this);
                    _safetyTeleport = false;
                    if (point != null)
                    {
                        for (int i = 0; i < _personsGroup.Count; i++)
                        {
                            PersonObject person = _personsGroup[i];
                            if (person != null)
                            {
                                // 100 is 10 squared, so only persons more than 10 units from the
                                // point are teleported; one at 12 units (144) moves, while one at
                                // 8 units (64) stays.
                                if ((person.transform.position - point.transform.position).sqrMagnitude > 100f)
                                {
                                    person.ResetTarget();
                                    CGC.i.PlayersControler.localPlayer.CheatTeleportToLocation(point.transform.position, person);
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Drops the given persons from the safety-teleport list, ignoring nulls and persons not in
        /// it; once the list is empty, the pending teleport is disarmed.
        /// </summary>
        internal void RemovePersonsFromSafetyTeleport(List<PersonObject> personsGroup)
        {
            for (int i = 0; i < personsGroup.Count; i++)
            {
                if (personsGroup[i] != null)
                {
                    if (_personsGroup.Contains(personsGroup[i]))
                    {
                        _personsGroup.Remove(personsGroup[i]);
                    }
                }
            }
            if (_personsGroup.Count == 0)
            {
                _safetyTeleport = false;
            }
        }

        /// <summary>
        /// Disarms the pending teleport without unregistering from the story controller, unlike the
        /// timed path in Update.
        /// </summary>
        internal void DeactivateSafetyTeleport()
        {
            _safetyTeleport = false;
        }
    }
}
