/*
 * Moves a unit toward a reference point under an order, switching to an explicit target or the
 * unit's own target whenever one exists. It also decides each update whether the order's
 * interaction should change to Conquer. Each CustomUpdate runs the base update, then picks a
 * destination, then applies the lazily queued destination, in that order. A candidate target is
 * accepted by distance, with a shorter limit for targets roughly ahead than for those off to the
 * side or behind. The order ends once the reference point is in range.
 */
using UnityEngine;

namespace Cult
{
    public class AttackToPositionStrategy : OrderStrategy
    {
        /// <summary>
        /// Explicit target given at construction or by subclasses; when it is non-null it takes
        /// precedence over the reference point.
        /// </summary>
        protected OnMapObject _myTarget;

        private const float ANGLE_THRESHOLD_FOR_LONG_DISTANCE_TARGET = 90.0f;
        /// <summary>
        /// Squared acceptance distance for targets at 90 degrees or more from the reference
        /// direction, about 15.8 units.
        /// </summary>
        private const float SQR_DISTANCE_TO_ATTACK = 250.0f;


        public AttackToPositionStrategy(Person p, Vector3 referencePoint)
            : base(p, referencePoint, Offset)
        {
            // Captures the person's order interaction at construction; DesiredOrderInteractionType
            // falls back to its type.
            myOrderedInteraction = _person.OrderInteraction;
        }

        public AttackToPositionStrategy(Person p, OnMapObject target)
            : this(p, target.Position)
        {
            _myTarget = target;
        }

        public AttackToPositionStrategy(Person p = null)
            : base(p, Vector3.zero, Offset)
        { }

        public override Strategy.PossibleStrategies StrategyType
        {
            get
            {
                return Strategy.PossibleStrategies.AttackToPositionStrategy;
            }
        }

        OnMapObject MyTarget
        {
            get
            {
                // An invalid or fogged target is cleared on read, so later reads return null and
                // the unit falls back to the reference point.
                if (_myTarget != null && _person.pObj.IsInvalidTargetInteractionOrFow(_myTarget))
                {
                    _myTarget = null;
                }

                return _myTarget;
            }
        }

        public override bool IsAgressivePreaching
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// The squared drop-order distance from game parameters is passed to the base constructor.
        /// </summary>
        private static float Offset
        {
            get
            {
                return GameFlowController.i.GameMechanicsParameters.distances.sqrDropOrderdDistance;
            }
        }

        public override void CustomUpdate()
        {
            base.CustomUpdate();
            FindNextPosition();
            UpdateTryToSetLazyDestination();
        }

        OnMapObject ValidateRelativeTargetPosition(OnMapObject newTarget)
        {
            // With an approach distance of 0, targets ahead are never accepted, because no squared
            // distance is below 0; only targets at 90 degrees or more within the fixed limit pass.
            return ValidateRelativeTargetPosition(newTarget ,0f, 0f);
        }

        protected override OnMapObject ValidateRelativeTargetPosition(OnMapObject newTarget, float approachDistance, float retreatDistance)
        {
            if (newTarget != null)
            {
                var pos = _person.pObj.Position;
                // Both directions are projected onto the XZ plane so that height does not affect
                // the angle; the distance check below still uses full 3D positions.
                var toReferencePoint = new Vector2(ReferencePoint.x - pos.x, ReferencePoint.z - pos.z);
                var toTarget = new Vector2(newTarget.Position.x - pos.x, newTarget.Position.z - pos.z);
                float angle = Vector2.Angle(toReferencePoint, toTarget);
                float sqrDistance = (_person.pObj.Position - newTarget.Position).sqrMagnitude;

                // Example: with approachDistance 20 the limit ahead is 400; a target behind at
                // distance 12 (144 < 250) is accepted, and one behind at 17 (289) is rejected.
                var distanceToAttack = angle < ANGLE_THRESHOLD_FOR_LONG_DISTANCE_TARGET ?
                    approachDistance * approachDistance
                    : SQR_DISTANCE_TO_ATTACK;

                if (sqrDistance < distanceToAttack)
                {
                    return newTarget;
                }
            }

            // A rejected or null candidate leaves the current explicit target in place rather than
            // clearing it.
            return _myTarget;
        }

        public override void FindNextPosition()
        {
            var unit = _person.pObj;
            ChoseBestOrderInteraction(unit);
            
            // Priority order: the unit's own target, then the explicit target (which also moves
            // the reference point), then the reference point itself, and that only while the unit
            // is not moving.
            if (unit.HasTarget)
            {
                if (!_personObject.IsInteracting)
                {
                    LazyTryToSetDestination(unit.Target.Position);
                }
            }
            else if (MyTarget != null)
            {
                if (!_personObject.IsInteracting)
                {
                    Vector3 v = MyTarget.Position;
                    ReferencePoint = v;
                    LazyTryToSetDestination(v);
                }
            }
            else if (!ReferencePointInRange() && !_person.pObj.IsMoving)
            {
                LazyTryToSetDestination(ReferencePoint);
            }
        }
        
        protected void ChoseBestOrderInteraction(PersonObject unit)
        {
            // Only units that can conquer ever switch interactions; for the rest the order
            // interaction is left unchanged.
            if (unit.CanConquer)
            {
                var desiredInteractionType = DesiredOrderInteractionType();
                if (_person.ActiveInteraction.InteractionType != desiredInteractionType)
                {
                    // A new order interaction is built only when the type differs, and targets are
                    // re-picked so the choice reflects the new interaction.
                    _person.OrderInteraction = Interaction.InteractionFactory(desiredInteractionType, unit);
                    unit.TargetChooser.PickTarget();
                }
            }
        }

        private Interaction.Interactions DesiredOrderInteractionType()
        {
            var unit = _person.pObj;
            var convertibleTargets = unit.TargetChooser.ConvertibleTargets;
            var desiredInteractionType = myOrderedInteraction.InteractionType;
            OnMapObject aBuilding = null;
            OnMapObject aPerson = null;
            // The scan remembers the first convertible building and stops at the first valid
            // person, so a building listed after a person is never seen.
            foreach (var target in convertibleTargets)
            {
                if (aBuilding == null && target is Building && target.CanBeingConverted(unit.Cult))
                {
                    aBuilding = target;
                }
                else if (target is PersonObject
                    && unit.TargetChooser.ValidateTarget(target))
                {
                    aPerson = target;
                    break;
                }
            }

            // Conquer is chosen only for AI players when a convertible building exists and no
            // valid person does; in every other case the originally ordered type is kept.
            if (aBuilding != null && aPerson == null)
            {
                if (unit.Cult.player.IsControlledByAi)
                {
                    desiredInteractionType = Interaction.Interactions.Conquer;
                }
            }

            return desiredInteractionType;
        }

        protected override void TryToFinishOrder(bool force = false)
        {
            if (force || ReferencePointInRange())
            {
                _person.OrderStrategy = null;
            }
        }

        protected override void OnUnitStucked()
        {
            // Unlike the path-following subclass, this replans on every stuck report, with no time
            // throttle.
            _person.movementCommander.NewDestination(ReferencePoint);
        }
    }
}
