/*
 * Chases the person's current target. It re-issues a path to the target's position at most once
 * per lazyTryToSetDestination period. It does nothing while the person is interacting or has no
 * target. A target is accepted within one aggressive distance, and auto-targeting runs only while
 * no target is held.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Cult
{
    public class SeekingStrategy : Strategy
    {
        /// <summary>
        /// Starts at float.MinValue so the time check passes on the first call that has a target.
        /// </summary>
        private float _findPathTimeStamp = float.MinValue;
        private OnMapObject _pickedTarget;
        private List<OnMapObject> _unReachableTargets;
        
        public SeekingStrategy() : this(null)
        {
        }

        public SeekingStrategy(Person person = null) : base(person)
        {
            StrategyName = "Agressive";
            if (person != null)
            {
                FindNextPosition();
            }
        }

        public override PossibleStrategies StrategyType => PossibleStrategies.SeekingStrategy;
        internal override bool IsAutoTargeting => _person.pObj.Target == null;
        internal override OnMapObject ValidateTarget(OnMapObject newTarget)
        {
            OnMapObject validTarget = null;
            if (newTarget != null)
            {
                // The same distance is used for approach and retreat, so held and new targets
                // share one limit.
                var distance = Distances.agressiveStrategyAproacherDistance;
                validTarget = TargetInMyReach(newTarget, distance, distance);
            }
            // The reach test above measured from the previous reference point. Each validation
            // then moves the reference point to where the person stands.
            ReferencePoint = _person.pObj.Position;
            return validTarget;
        }

        protected override OnMapObject TargetInMyReach(OnMapObject newTarget)
        {
            var distance = Distances.agressiveStrategyAproacherDistance;
            return TargetInMyReach(newTarget, distance, distance);
        }
        public override void FindNextPosition()
        {
            if (_person.pObj.Target != null && !_personObject.IsInteracting && (CGC.time - _findPathTimeStamp) >= TimePeriods.lazyTryToSetDestination)
            {
                _findPathTimeStamp = CGC.time;
                TryToSetDestination(_person.pObj.Target.Position);
            }
        }
        public override void CustomUpdate()
        {
            FindNextPosition();
        }
    }
}
