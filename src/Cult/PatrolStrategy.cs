/*
 * Walks a guard around a looping list of waypoints and pauses at those that have a stay delay.
 * Initialize binds each waypoint entry to a WayPoint component on its scene object and aims the
 * shared reference point at the current entry. CustomUpdate skips a waypoint that is unwalkable.
 * When the guard has no target and stands on the reference point, CustomUpdate either moves on at
 * once or first holds a special idle for the waypoint's delay. PatrolWayPoint holds each point's
 * scene object, stay delay and idle animation.
 */
using System.Collections.Generic;
using UnityEngine;
using Vector3 = UnityEngine.Vector3;

namespace Cult
{
    public class PatrolStrategy : GuardPlaceStrategy
    {
        /// <summary>
        /// Index into patrollingPath of the waypoint being walked to; it wraps back to 0 after the
        /// last entry.
        /// </summary>
        private int _actualCheckpoint;
        /// <summary>
        /// CGC.time at which the idle pause at the current waypoint began.
        /// </summary>
        private float _startStayInPointDelay;
        public List<PatrolWayPoint> patrollingPath = new List<PatrolWayPoint>();
        
        public PatrolStrategy(Person person = null) : base(person)
        {
            _actualCheckpoint = 0;
        }

        public override PossibleStrategies StrategyType
        {
            get { return PossibleStrategies.PatrolStrategy;
            }
        }

        private PatrolWayPoint ActualWayPoint => patrollingPath[_actualCheckpoint];

        /// <summary>
        /// Must run before CustomUpdate. An empty list throws at the ActualWayPoint read, because
        /// index 0 does not exist.
        /// </summary>
        public void Initialize(List<PatrolWayPoint> patrollingPathIfPatrolStrategy)
        {
            patrollingPath = patrollingPathIfPatrolStrategy;
            foreach (var patrolWayPoint in patrollingPath)
            {
                // Reuses an existing WayPoint component and adds one only when the object has
                // none, so Position and Rotation have a component to read.
                patrolWayPoint.wayPoint = patrolWayPoint.gameObjectPoint.GetComponent<WayPoint>();
                if (patrolWayPoint.wayPoint == null)
                {
                    patrolWayPoint.wayPoint = patrolWayPoint.gameObjectPoint.AddComponent<WayPoint>();
                }
            }
            ReferencePoint = ActualWayPoint.Position;
        }

        protected override OnMapObject TargetInMyReach(OnMapObject newTarget)
        {
            return TargetInMyReach(newTarget, Distances.patrolStrategyApproachDistance, Distances.patrolStrategyRetreatDistance);
        }
        public override void CustomUpdate()
        {
            // An unwalkable waypoint is skipped before the base update, so the guard moves on
            // instead of aiming at it.
            if (!MovementCommander.IsWalkable(ReferencePoint))
            {
                GoToNextCheckpoint();
            }
            base.CustomUpdate();
            if (!patrollingPath.IsNullOrEmpty() && _person.pObj.DoesntHaveTarget && _person.IsStandingIn(ReferencePoint))
            {
                // The first frame at the point starts the idle and the timer, and later frames
                // wait for the delay. Example: delay 3 started at time 10 moves on at time 13 or
                // later. With a single waypoint the guard stays idle there.
                if (ActualWayPoint.ShouldStayInPoint)
                {
                    if (!_person.pObj.Idled)
                    {
                        _startStayInPointDelay = CGC.time;
                        _person.pObj.SetSpecialIdleState(ActualWayPoint.specialAnimation, ActualWayPoint.Rotation.eulerAngles);
                    }
                    else if (CGC.time - _startStayInPointDelay >= ActualWayPoint.stayInPointDelay && patrollingPath.Count > 1)
                    {
                        GoToNextCheckpoint();
                        _person.pObj.ResetSpecialIdleState();
                    }
                }
                else
                {
                    GoToNextCheckpoint();
                }
            }
        }
        /// <summary>
        /// Example with three waypoints: index 2 becomes 3, which equals Count, so it wraps to 0.
        /// </summary>
        private void GoToNextCheckpoint()
        {
            _actualCheckpoint++;
            if (_actualCheckpoint == patrollingPath.Count)
            {
                _actualCheckpoint = 0;
            }            
            ReferencePoint = ActualWayPoint.Position;
        }
        public override void Save(ES3File writer)
        {
            base.Save(writer);
        }

        public override void Load(ES3File reader)
        {
            base.Load(reader);
        }
    }

    [System.Serializable]
    public class PatrolWayPoint : ISavable
    {
        /// <summary>
        /// Lets data serialized under the old wayPoint field name load into this scene object
        /// field.
        /// </summary>
        [UnityEngine.Serialization.FormerlySerializedAs("wayPoint")]
        public GameObject gameObjectPoint;
        public WayPoint wayPoint;
        public float stayInPointDelay;
        public ECitizensSpecialIdle specialAnimation;

        public PatrolWayPoint()
        {
            
        }

        /// <summary>
        /// Position and Rotation read the WayPoint component bound in Initialize, not
        /// gameObjectPoint.
        /// </summary>
        internal Vector3 Position => wayPoint.transform.position;
        internal Quaternion Rotation => wayPoint.transform.rotation;
        /// <summary>
        /// Delays of 0.1 or less count as no pause, so the guard walks straight on.
        /// </summary>
        public bool ShouldStayInPoint => stayInPointDelay > 0.1f;
        public string SavingID { get; set; }
        public List<string> PrimitiveFields { get; }

        public void Save(ES3File writer)
        {

        }

        public void Load(ES3File reader)
        {

        }
    }
}
