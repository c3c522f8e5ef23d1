/*
 * Base for per-person movement and targeting behaviours. The constructor registers stop and stuck
 * callbacks on the person's movement commander, and OnStrategyChange removes them. ValidateTarget
 * accepts ordered targets outright. For other targets it measures the distance from the reference
 * point held on the movement commander, with a separate retreat limit for the current target and
 * alerted areas as a fallback. TryToSetDestination turns a wanted position into a movement
 * command. Save and Load persist the reference point and the ordered interaction's type name under
 * the SavingID prefix.
 */
using static Cult.GameMechanicsParameters;

using System;
using System.Collections.Generic;
using UnityEngine;

namespace Cult
{
    public abstract class Strategy : ISavable
    {
        /// <summary>
        /// StrategyFactory resolves each member name to the class Cult.&lt;name&gt;. A member with
        /// no matching class makes Type.GetType return null, and the factory then throws.
        /// </summary>
        public enum PossibleStrategies
        {
            GuardPlaceStrategy = 2,
            FollowObjectWithOffsetStrategy = 3,
            MoveToPositionStrategy = 4,
            StandStrategy = 7,
            PatrolStrategy = 11,
            IdiotStrategy = 12,
            WaitNearBuildingStrategy = 13,
            GainResourcesStrategy = 14,
            AttackToPositionStrategy = 15,
            SeekingStrategy = 16,
            AggressiveCivilianStrategy = 17,
            SelfDefenceStrategy = 18,
            AggressivePrayerStrategy = 19,
            AutoConvertEvangelistStrategy = 20,
            AutoConvertUnfoundedEvangelistStrategy = 21
        };

        protected readonly Person _person;
        internal Interaction myOrderedInteraction;
        protected readonly PersonObject _personObject;
        private Distances _distances;
        public float crunchingArrivalDistance;
        private TimePeriods _timePeriods;

        public Strategy(Person person = null)
        {
            _person = person;
            if (_person != null)
            {
                _personObject = _person.pObj;
                _person.movementCommander.RegisterOnUnitStopped(OnUnitStopped);
                _person.movementCommander.RegisterOnUnitStucked(OnUnitStucked);
            }            
        }

        public string SavingID { get; set; }

        public List<string> PrimitiveFields { get; }

        public abstract PossibleStrategies StrategyType { get; }
        protected string StrategyName { get; set; }

        /// <summary>
        /// Reads GameFlowController.i only on first access and returns the cached object after
        /// that; Distances below works the same way.
        /// </summary>
        protected TimePeriods TimePeriods
        {
            get
            {
                if (_timePeriods == null)
                {
                    _timePeriods = GameFlowController.i.GameMechanicsParameters.timePeriods;
                }

                return _timePeriods;
            }
        }
        public virtual bool IsAgressivePreaching => false;

        protected Distances Distances
        {
            get
            {
                if (_distances == null)
                {
                    _distances = GameFlowController.i.GameMechanicsParameters.distances;
                }

                return _distances;
            }
        }

        public Vector3 CurrentDestination => _person.movementCommander.currentDestination;
        /// <summary>
        /// The value is stored on the movement commander, not the strategy. Each write is snapped
        /// to a navmesh cell centre, so a read may differ from the value just written.
        /// </summary>
        protected Vector3 ReferencePoint
        {
            get { return _person.MovementCommander.referencePoint; }
            set { _person.MovementCommander.referencePoint = MovementCommander.CalibrateToNavmeshCellCenter(value); }
        }
        internal virtual bool IsAutoTargeting => !_person.pObj.IsNeutralCivilian;
        internal virtual bool IsGatheringResources => false;
        public virtual bool ApproachTargetOutOfLineOfSight => true;
        protected virtual void OnUnitStopped()
        {
        }
        protected virtual void OnUnitStucked()
        {
        }
        /// <summary>
        /// Example: PatrolStrategy resolves to Cult.PatrolStrategy and is built through its
        /// constructor taking a Person.
        /// </summary>
        public static Strategy StrategyFactory(PossibleStrategies strategyToCreate, Person person)
        {
            return Activator.CreateInstance(Type.GetType(string.Format("Cult.{0}", strategyToCreate)), person) as Strategy;
        }
        public virtual void CustomUpdate()
        {
        }
        public virtual void FindNextPosition()
        {
        }
        protected virtual void NoTargetBehaviour()
        {
        }
        protected virtual void HasTargetBehaviour()
        {
        }
        /// <summary>
        /// Ordered targets are accepted at any distance, and others go through TargetInMyReach. A
        /// null input gives null.
        /// </summary>
        internal virtual OnMapObject ValidateTarget(OnMapObject newTarget)
        {
            OnMapObject validTarget = null;
            if (newTarget != null)
            {
                if (_person.pObj.IsOrderedTarget(newTarget))
                {
                    validTarget = newTarget;
                }                                                
                else
                {
                    validTarget = TargetInMyReach(newTarget);
                }
            }
            return validTarget;
        }
        protected virtual OnMapObject TargetInMyReach(OnMapObject newTarget)
        {

            return TargetInMyReach(newTarget, _person.pObj.AttackingApproachDistance(newTarget), _person.pObj.AttackingRetreatDistance(newTarget));
        }

        /// <summary>
        /// A target that fails the distance test is still kept in two cases: it is the current
        /// target inside a retreat alerted area, or it is a new target inside an alerted area.
        /// </summary>
        protected OnMapObject TargetInMyReach(OnMapObject newTarget, float approachDistance, float retreatDistance)
        {
            var validTarget = ValidateRelativeTargetPosition(newTarget, approachDistance, retreatDistance);
            {
                if (validTarget == null)
                {
                    if (_person.pObj.Target == newTarget)
                    {
                        if (_person.pObj.TargetChooser.IsTargetInRetreatAlertedAreas(newTarget))
                        {
                            validTarget = newTarget;
                        }
                    }
                    else if (_person.pObj.TargetChooser.IsTargetInAlertedArea(newTarget))
                    {
                        validTarget = newTarget;
                    }
                }
            }
            return validTarget;
        }

        /// <summary>
        /// Distance is measured from the reference point, not the person. Example: approach 5,
        /// retreat 8, target 6 away. A new target fails (36 &gt; 25) while the current target
        /// passes (36 &lt;= 64).
        /// </summary>
        protected virtual OnMapObject ValidateRelativeTargetPosition(OnMapObject newTarget, float approachDistance, float retreatDistance)
        {
            var squaredDistanceToTarget = (newTarget.transform.position - ReferencePoint).sqrMagnitude;
            var desiredDistance = _person.pObj.Target == newTarget ? retreatDistance : approachDistance;
            desiredDistance *= desiredDistance;
            return squaredDistanceToTarget <= desiredDistance ? newTarget : null;
        }

        private bool IsTargetInMyReach(OnMapObject newTarget)
        {
            return TargetInMyReach(newTarget) != null;
        }
        protected virtual bool IsReactionForPlayersBehaviour()
        {
            return false;
        }

        protected float _lastTryToSetDestination;

        /// <summary>
        /// Destinations are issued only when Server.IsServer holds or for move-to-position and
        /// follow strategies; otherwise nothing is sent and true is returned. With a target held,
        /// the given destination is ignored: the unit heads for the target if it is in reach, and
        /// otherwise false is returned and nothing moves.
        /// </summary>
        protected virtual bool TryToSetDestination(Vector3 destination, bool canApproach = true)
        {
            if (Server.IsServer || this is MoveToPositionStrategy || this is FollowObjectStrategy)
            {
                _lastTryToSetDestination = CGC.time;

                // The height is set to the person's own, while a held target's position is used as
                // it stands.
                destination.y = _person.pObj.Position.y;
                OnMapObject targetMapObject = _person.pObj.Target;
                if (targetMapObject != null)
                {
                    var targetPosition = targetMapObject.Position;
                    if (IsTargetInMyReach(targetMapObject))
                    {
                        _person.movementCommander.NewDestination(targetPosition);
                        return true;
                    }
                    return false;
                }
                _person.movementCommander.NewDestination(destination);
            }
            return true;
        }

        /// <summary>
        /// Must be called when the strategy is dropped; otherwise this strategy's callbacks stay
        /// registered on the movement commander.
        /// </summary>
        internal virtual void OnStrategyChange()
        {
            _person.movementCommander.UnregisterOnUnitStopped(OnUnitStopped);
            _person.movementCommander.UnregisterOnUnitStucked(OnUnitStucked);
        }

        public virtual void Save(ES3File writer)
        {
            SaveGameManager.Instance.SavePrimitiveData(writer, this);
            // Keys are prefixed with SavingID so that keys of different saved objects in one file
            // stay apart.
            writer.Save(string.Format("{0}ReferencePoint", SavingID), ReferencePoint);
            if (myOrderedInteraction == null)
            {
                // The literal "null" marks the absence of an ordered interaction, and Load checks
                // for the same string.
                writer.Save(string.Format("{0}orderinteractionNtype", SavingID), "null");
            }
            else
            {
                writer.Save(string.Format("{0}orderinteractionNtype", SavingID), myOrderedInteraction.GetType().Name);
            }
           
           
        }

        public virtual void Load(ES3File reader)
        {
            SaveGameManager.Instance.LoadPrimitiveData(reader, this);
            ReferencePoint = reader.Load<Vector3>(string.Format("{0}ReferencePoint", SavingID));
            string typeName = reader.Load<string>(string.Format("{0}orderinteractionNtype", SavingID));
            if (typeName != "null")
            {
                // The interaction is rebuilt by the mechanics factory from its type name.
                myOrderedInteraction = CGC.i.MechanicsFactory.GetInteraction(typeName, _person);
            }
        }
    }
}
