/*
 * Drives an attacking unit along a saved list of path points, keeping a step index into the list
 * and a reference point to walk toward. Each update it first chases the unit's own target, then
 * any waypoint target, and otherwise walks to the reference point. It advances one step each time
 * it gets within the approach distance. A point with no target ends the path and redirects the
 * unit to the opposing team's HQ. The order finishes once the path is used up and the reference
 * point is in range, and Save and Load round-trip the path under SavingID-prefixed keys.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Cult
{
    public class AttackOnPathStrategy : AttackToPositionStrategy
    {
        /// <summary>
        /// Ordered path points; _pathStep indexes the current one, and a value equal to Count means
        /// the path is finished.
        /// </summary>
        internal List<PathPoint> wavePath;
        protected int _pathStep;
        private float _lastTimeReplanedPathOnStuck;
        /// <summary>
        /// Minimum seconds between stuck-triggered replans, so a unit that stays stuck does not
        /// request a new path every frame.
        /// </summary>
        private float TIME_FOR_REPLAN_PATH_ON_STUCK = 3.0f;

        public AttackOnPathStrategy(Person p, Vector3 referencePoint)
            : base(p, referencePoint)
        {}

        public AttackOnPathStrategy(Person p = null)
            : base(p, Vector3.zero)
        { }

        protected override void OnUnitStucked()
        {
            // Throttled replan: with the 3-second window, stuck reports at t=10.0 and t=11.5 give
            // one new path request at 10.0 and none at 11.5.
            if (CGC.time - _lastTimeReplanedPathOnStuck > TIME_FOR_REPLAN_PATH_ON_STUCK)
            {
                _person.movementCommander.NewDestination(ReferencePoint);
                _lastTimeReplanedPathOnStuck = CGC.time;
            }
        }
        
        private void OnUnitRoughlyStucked()
        {
            if (CGC.time - _lastTimeReplanedPathOnStuck > TIME_FOR_REPLAN_PATH_ON_STUCK)
            {
                _person.movementCommander.NewDestination(ReferencePoint);
                _lastTimeReplanedPathOnStuck = CGC.time;
            }
        }

        public override void FindNextPosition()
        {
            var unit = _person.pObj;
            ChoseBestOrderInteraction(unit);

            if (unit.Target != null)
            {
                if (!_personObject.IsInteracting)
                {
                    LazyTryToSetDestination(unit.Target.Position);
                }
            }
            else
            {
                // This reads the field directly rather than the base class's validating MyTarget
                // property, so an already chosen waypoint target stays set here.
                if (_myTarget == null)
                {
                    // Only WayPoint points set a target to chase; other types are just approached
                    // by position.
                    if (_pathStep < wavePath.Count && wavePath[_pathStep].type == EMovementPoint.WayPoint)
                    {
                        _myTarget = wavePath[_pathStep].target;
                    }
                }

                if (_myTarget != null)
                {
                    if (!_personObject.IsInteracting)
                    {
                        Vector3 v = _myTarget.Position;
                        LazyTryToSetDestination(v);
                        // The reference point follows the chased target, so once that target is
                        // gone the unit resumes from where it was chased.
                        ReferencePoint = v;
                    }
                }
                else if ((unit.Position - ReferencePoint).sqrMagnitude > Distances.AtackingWavesApproachWaypointDistance * Distances.AtackingWavesApproachWaypointDistance)
                {
                    if (!_personObject.IsMoving)
                    {
                        LazyTryToSetDestination(ReferencePoint);
                    }
                }
                else if (_pathStep < wavePath.Count)
                {
                    // The reference point has been reached, so the step advances; when the step
                    // reaches Count the path is done and this branch stops running.
                    _pathStep++;
                    if (_pathStep < wavePath.Count)
                    {
                        var target = wavePath[_pathStep].target;
                        if (target != null)
                        {
                            ReferencePoint = target.Position;
                        }
                        else
                        {
                            // A path point without a target sends the unit to the opposing
                            // player's HQ and jumps the step to Count, ending the path.
                            var currentPlayer = _personObject.Cult.player;
                            var hq = currentPlayer.OppositePlayer.Team.Hq;
                            ReferencePoint = hq.Position;
                            _pathStep = wavePath.Count;
                        }
                    }
                }
            }
        }

        protected override void TryToFinishOrder(bool force = false)
        {
            // For a Convert order, auto-convert is turned off on every call, whether or not the
            // order finishes.
            var convert = myOrderedInteraction as Convert;

            if (convert != null)
            {
                _person.pObj.actionSettings.AutoConvertOn = false;
            }

            // Without force, finishing needs both the last step passed and the reference point in
            // range.
            if (force == true || (_pathStep == wavePath.Count && ReferencePointInRange()))
            {
                _person.OrderStrategy = null;
            }
        }

        public override void Save(ES3File writer)
        {
            base.Save(writer);

            // The count is written before the points so Load knows how many SavingID-indexed
            // entries to read back.
            writer.Save<int>(String.Format("{0}wavePathCount", SavingID), wavePath.Count);
            for (int i = 0; i < wavePath.Count; ++i)
            {
                // Each point's SavingID is rebuilt from this strategy's SavingID and its list
                // index; Load must rebuild the same keys.
                wavePath[i].SavingID = String.Format("{0}wavePath{1}", SavingID, i);
                wavePath[i].Save(writer);
            }
        }

        public override void Load(ES3File reader)
        {
            base.Load(reader);

            int count = reader.Load<int>(String.Format("{0}wavePathCount", SavingID));
            // A fresh list replaces any existing path, so loading never appends to old points.
            wavePath = new List<PathPoint>();
            for (int i = 0; i < count; ++i)
            {
                PathPoint p = new PathPoint();
                p.SavingID = String.Format("{0}wavePath{1}", SavingID, i);
                p.Load(reader);
                wavePath.Add(p);
            }
        }
    }
}
