/*
 * Keeps a person waiting at a reserved spot around a rally building and allows targeting only
 * within 30 units of it. If the rally building is gone, the cult's closest building replaces it
 * and a spot is reserved again on next use. CustomUpdate checks at most every 2 units of CGC.time.
 * It sends the person back to the spot when too far away, but no sooner than 10 units after the
 * last destination. OnStrategyChange unregisters the movement callbacks and frees the spot.
 */
using System;

using UnityEngine;

namespace Cult
{
    public class WaitNearBuildingStrategy : FollowObjectStrategy
    {
        /// <summary>
        /// Set to Single.MinValue in the constructor so the first time checks pass at once;
        /// _timeFromDestinationSet below starts the same way.
        /// </summary>
        protected float _lastTimeChecked;      
        protected Building _rallyPointBuilding;
        protected float _timeFromDestinationSet;
        private const float TIME_TO_RECALCULATE_DESTINATION = 10f;

        private bool _assigned;

        /// <summary>
        /// A squared distance: 900 means within 30 units of the building's position.
        /// </summary>
        private const float NEAR_BUILDING_OFFSET_SQR = 900f;
        private SpotAroundBuilding _mySpot;

        public WaitNearBuildingStrategy() : this(null)
        {
        }
      
        public WaitNearBuildingStrategy(Person person = null) : base(person)
        {
            wbranySzyk = GameFlowController.i.PrefabsManager.szyki.szykRownyOkrag;
            StrategyName = "Wait near building";
            _lastTimeChecked = Single.MinValue;
            _timeFromDestinationSet = Single.MinValue;
        }
        /// <summary>
        /// Setting the building here also clears the person's current target.
        /// </summary>
        public WaitNearBuildingStrategy(Person person, Building targetBuilding) : this(person)
        {
            RallyPointBuilding = targetBuilding;            
            _personObject.ResetTarget();
        }

        public override PossibleStrategies StrategyType => PossibleStrategies.WaitNearBuildingStrategy;
        internal override bool IsAutoTargeting => IsNearBuilding;

        private bool IsNearBuilding
        {
            get
            {
                var personPosition = _personObject.Position;
                var buildingPosition = RallyPointBuilding.Position;
                var distance = (personPosition - buildingPosition).sqrMagnitude;
                return distance < NEAR_BUILDING_OFFSET_SQR;
            }
        }

        /// <summary>
        /// The setter also stores the building as the person object's ObjectAfter.
        /// </summary>
        private Building RallyPointBuilding
        {
            get
            {
                if (_rallyPointBuilding == null)
                {
                    // A spot held on a destroyed building is dropped, so a new one is taken on the
                    // fallback building.
                    _mySpot = null;
                    _rallyPointBuilding = FindClosestAllyBuilding();
                }
                return _rallyPointBuilding;
            }
            set
            {
                _personObject.ObjectAfter = value;
                _rallyPointBuilding = value;
            }
        }

        private SpotAroundBuilding MySpot
        {
            get
            {
                // RallyPointBuilding is read first, so a destroyed building's spot is dropped before
                // the check.
                Building rallyPointBuilding = RallyPointBuilding;
                if (_mySpot == null)
                {
                    // Reserves a spot on first use or when the rally building changes, and OnStrategyChange frees it again.
                    _mySpot = rallyPointBuilding.OccupySpot();
                }

                return _mySpot;
            }
        }

        /// <summary>
        /// Outside the 30-unit radius every target is refused; inside it, FollowObjectStrategy's
        /// rules apply.
        /// </summary>
        internal override OnMapObject ValidateTarget(OnMapObject newTarget)
        {
            OnMapObject validTarget = null;
            if (IsNearBuilding)
            {
                validTarget = base.ValidateTarget(newTarget);
            }
            return validTarget;
        }

        public override void CustomUpdate()
        {
            if ((CGC.time - _lastTimeChecked) > 2f)
            {
                _lastTimeChecked = CGC.time;
                FindNextPosition();
            }
        }
        public override void FindNextPosition()
        {            
            // OccupySpot gives null when no walkable spot is left around the building.
            if (MySpot != null && IsStandingTooFarFromMySpot() && (CGC.time - _timeFromDestinationSet) > TIME_TO_RECALCULATE_DESTINATION)
            {
                // The timestamp set by the override below limits retries to one per
                // TIME_TO_RECALCULATE_DESTINATION.
                TryToSetDestination(MySpot.Position);
            }
        }

        private bool IsStandingTooFarFromMySpot()
        {
            // Reads MySpot again, which may reserve a spot; FindNextPosition calls this only after
            // MySpot was non-null.
            return (_personObject.Position - MySpot.Position).sqrMagnitude >= Distances.SqrReachedDestinationDistance;
        }

        private Building FindClosestAllyBuilding()
        {
            var objectPosition = _personObject.Position;                        
            return _personObject.Cult.FindClosestBuildingTo(objectPosition);
        }

        internal override void OnStrategyChange()
        {
            base.OnStrategyChange();
            FreeMySpot();
        }

        private void FreeMySpot(OnMapObject obj = null)
        {
            // Frees the held spot, if any, on the building that gave it out.
            if(_mySpot != null && _rallyPointBuilding != null)
                _rallyPointBuilding.FreeSpot(_mySpot);
            // Cleared even when no building is held, so the next MySpot read reserves a new spot.
            _mySpot = null;
        }

        public override void Save(ES3File writer)
        {
            base.Save(writer);
            SaveGameManager.Instance.SaveAllMapObjectReferencesData(writer, this);
        }

        public override void Load(ES3File reader)
        {
            base.Load(reader);
            SaveGameManager.Instance.LoadAllMapObjectReferencesData(reader, this);
            // Assigning through the setter restores ObjectAfter for the building loaded into the
            // field.
            RallyPointBuilding = _rallyPointBuilding;
        }

        protected override bool TryToSetDestination(Vector3 destination, bool canApproach = true)
        {
            // Every attempt, successful or not, restarts the wait before FindNextPosition may
            // retry.
            _timeFromDestinationSet = CGC.time;
            return base.TryToSetDestination(destination, canApproach);
        }
    }
}
