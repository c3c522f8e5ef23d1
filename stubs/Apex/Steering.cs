// Plain stand-in for the Apex library's steering core (Apex, Apex.Steering, Apex.Steering.HeightNavigation): the steerable unit that calls its steering loop each frame (the loop is the project unit's override), steering input and output, and the default mover and height sampling.
using System.Collections.Generic;
using Apex.LoadBalancing;
using Apex.Messages;
using Apex.Steering.Components;
using Apex.Steering.HeightNavigation;
using Apex.Units;
using Apex.WorldGeometry;
using Apex.PathFinding;
using UnityEngine;

namespace Apex
{
    /// <summary>
    /// Applies the velocity and facing that steering works out.
    /// </summary>
    public interface IMoveUnits
    {
        void Move(Vector3 velocity, float deltaTime);

        void Rotate(Vector3 targetOrientation, float angularSpeed, float deltaTime);

        void Stop();
    }
}

namespace Apex.Steering
{
    /// <summary>
    /// Moves the transform by the velocity and turns it towards the orientation.
    /// </summary>
    public class DefaultMover : IMoveUnits
    {
        private readonly Transform _transform;

        public DefaultMover(Transform transform)
        {
            _transform = transform;
        }

        public void Move(Vector3 velocity, float deltaTime)
        {
            _transform.position = _transform.position + velocity * deltaTime;
        }

        /// <summary>
        /// angularSpeed is in radians per second.
        /// </summary>
        public void Rotate(Vector3 targetOrientation, float angularSpeed, float deltaTime)
        {
            targetOrientation.y = 0f;
            if (targetOrientation.sqrMagnitude == 0f)
            {
                return;
            }

            var target = Quaternion.LookRotation(targetOrientation);
            _transform.rotation = Quaternion.RotateTowards(_transform.rotation, target, angularSpeed * Mathf.Rad2Deg * deltaTime);
        }

        public void Stop()
        {
        }
    }

    /// <summary>
    /// The speeds and accelerations a unit steers with.
    /// </summary>
    public interface IDefineSpeed
    {
        float preferredSpeed { get; }

        float maxAcceleration { get; }

        float maxDeceleration { get; }

        float maxAngularAcceleration { get; }

        float maximumAngularSpeed { get; }
    }

    /// <summary>
    /// What the steering components see of the unit this frame. The speed limits are read from the
    /// unit's speed component each time.
    /// </summary>
    public class SteeringInput
    {
        private readonly IDefineSpeed _speed;

        public SteeringInput(IDefineSpeed speed, IUnitFacade unit)
        {
            _speed = speed;
            this.unit = unit;
        }

        public IUnitFacade unit { get; private set; }

        public IGrid grid { get; set; }

        public float deltaTime { get; set; }

        public float desiredSpeed
        {
            get { return _speed.preferredSpeed; }
        }

        public float maxAcceleration
        {
            get { return _speed.maxAcceleration; }
        }

        public float maxDeceleration
        {
            get { return _speed.maxDeceleration; }
        }

        public float maxAngularAcceleration
        {
            get { return _speed.maxAngularAcceleration; }
        }

        public float desiredAngularSpeed
        {
            get { return _speed.maximumAngularSpeed; }
        }

        public Vector3 currentSpatialVelocity { get; set; }

        public Vector3 currentPlanarVelocity { get; set; }

        public Vector3 currentFullVelocity { get; set; }

        public float currentAngularSpeed { get; set; }
    }

    /// <summary>
    /// What one steering component asks for. It has output when it sets an acceleration or says so.
    /// </summary>
    public class SteeringOutput
    {
        private bool _hasOutput;

        public Vector3 desiredAcceleration { get; set; }

        public float maxAllowedSpeed { get; set; }

        public float verticalForce { get; set; }

        public bool pause { get; set; }

        public bool overrideHeightNavigation { get; set; }

        public bool hasOutput
        {
            get { return _hasOutput || pause || desiredAcceleration.sqrMagnitude > 0f; }
            set { _hasOutput = value; }
        }

        public void Clear()
        {
            _hasOutput = false;
            desiredAcceleration = Vector3.zero;
            maxAllowedSpeed = 0f;
            verticalForce = 0f;
            pause = false;
            overrideHeightNavigation = false;
        }
    }

    public class OrientationOutput
    {
        public Vector3 desiredOrientation { get; set; }

        public float desiredAngularAcceleration { get; set; }

        public bool hasOutput
        {
            get { return desiredOrientation.sqrMagnitude > 0f; }
        }

        public void Clear()
        {
            desiredOrientation = Vector3.zero;
            desiredAngularAcceleration = 0f;
        }
    }

    public interface ISteeringBehaviour
    {
        int priority { get; }

        void GetSteering(SteeringInput input, SteeringOutput output);
    }

    public interface IOrientationBehaviour
    {
        void GetOrientation(SteeringInput input, OrientationOutput output);
    }

    /// <summary>
    /// Steers a unit every frame: the registered steering components are asked in priority order
    /// and the first with output decides the acceleration; the velocity is then limited, fitted to
    /// the ground and handed to the mover. Path orders go to the unit's SteerForPathComponent.
    /// </summary>
    public class SteerableUnitComponent : MonoBehaviour, IMovingObject
    {
        protected const float AngularSpeedLowerLimit = 0.0001f;

        public float stopTimeFrame = 0.2f;
        public float stopIfStuckForSeconds = 3f;
        public bool averageActualVelocity;

        protected Transform _transform;
        protected IUnitFacade _unit;
        protected IMoveUnits _mover;
        protected IHeightNavigator _heights;
        protected SteeringInput _steeringInput;
        protected readonly SteeringOutput _steering = new SteeringOutput();
        protected readonly OrientationOutput _orientation = new OrientationOutput();
        protected readonly List<ISteeringBehaviour> _steeringComponents = new List<ISteeringBehaviour>();
        protected readonly List<IOrientationBehaviour> _orientationComponents = new List<IOrientationBehaviour>();

        protected Vector3 _currentSpatialVelocity;
        protected Vector3 _currentPlanarVelocity;
        protected Vector3 _currentVelocity;
        protected Vector3 _actualVelocity;
        protected Vector3 _lastFramePosition;
        protected float _currentAngularSpeed;
        protected float _stuckCheckLastMove;
        protected bool _stopped = true;
        protected bool _waiting;

        private SteerForPathComponent _pathSteerer;
        private int _waitToken;

        public bool isGrounded { get; protected set; }

        public Vector3 velocity
        {
            get { return _currentVelocity; }
        }

        public Vector3? nextNodePosition
        {
            get { return pathSteerer != null ? pathSteerer.nextNodePosition : null; }
        }

        public Path currentPath
        {
            get { return pathSteerer != null ? pathSteerer.currentPath : null; }
        }

        public IEnumerable<Vector3> currentWaypoints
        {
            get { return pathSteerer != null ? pathSteerer.currentWaypoints : null; }
        }

        private SteerForPathComponent pathSteerer
        {
            get
            {
                if (_pathSteerer == null)
                {
                    _pathSteerer = GetComponent<SteerForPathComponent>();
                }

                return _pathSteerer;
            }
        }

        /// <summary>
        /// The unit and speed components are required; missing ones are added.
        /// </summary>
        internal virtual void Awake()
        {
            _transform = transform;
            _lastFramePosition = _transform.position;
            if (GetComponent<UnitComponent>() == null)
            {
                gameObject.AddComponent<UnitComponent>();
            }

            _unit = this.GetUnitFacade();

            var speed = GetComponent<HumanoidSpeedComponent>();
            if (speed == null)
            {
                speed = gameObject.AddComponent<HumanoidSpeedComponent>();
            }

            _steeringInput = new SteeringInput(speed, _unit);
            _heights = new GroundHeightNavigator(_transform);
            if (_mover == null)
            {
                _mover = new DefaultMover(_transform);
            }

            if (_orientationComponents.Count == 0)
            {
                _orientationComponents.Add(new AlignWithVelocity());
            }
        }

        protected virtual void OnEnable()
        {
            _lastFramePosition = transform.position;
            _stuckCheckLastMove = Time.time;
        }

        protected virtual void OnDisable()
        {
            _currentSpatialVelocity = Vector3.zero;
            _currentPlanarVelocity = Vector3.zero;
            _currentVelocity = Vector3.zero;
        }

        private void Update()
        {
            if (Time.deltaTime > 0f)
            {
                Steer(Time.deltaTime);
            }
        }

        public void RegisterSteeringBehavior(ISteeringBehaviour behavior)
        {
            if (_steeringComponents.Contains(behavior))
            {
                return;
            }

            // Highest priority first; equal priorities keep their registration order.
            int index = _steeringComponents.Count;
            while (index > 0 && _steeringComponents[index - 1].priority < behavior.priority)
            {
                index--;
            }

            _steeringComponents.Insert(index, behavior);
        }

        public void UnregisterSteeringBehavior(ISteeringBehaviour behavior)
        {
            _steeringComponents.Remove(behavior);
        }

        public void MoveTo(Vector3 position, bool append)
        {
            if (pathSteerer != null)
            {
                pathSteerer.MoveTo(position, append);
            }
        }

        /// <summary>
        /// Drops the path and any waypoints and halts the unit.
        /// </summary>
        public void Stop()
        {
            if (pathSteerer != null)
            {
                pathSteerer.Stop();
            }

            StopMovement();
        }

        /// <summary>
        /// Holds the unit without dropping its path, for the given seconds or until Resume.
        /// </summary>
        public void Wait(float? seconds)
        {
            _waiting = true;
            int token = ++_waitToken;
            if (seconds.HasValue)
            {
                LoadBalancedActionPool.Execute(LoadBalancer.defaultBalancer, ignored =>
                {
                    if (token == _waitToken && this != null)
                    {
                        Resume();
                    }

                    return true;
                }, seconds.Value, true);
            }
        }

        public void Resume()
        {
            _waiting = false;
            _waitToken++;
        }

        /// <summary>
        /// Zeroes the velocities; the mover is told to stop when the unit was moving.
        /// </summary>
        protected void StopMovement()
        {
            _currentSpatialVelocity = Vector3.zero;
            _currentPlanarVelocity = Vector3.zero;
            _currentVelocity = Vector3.zero;
            _currentAngularSpeed = 0f;
            if (_steeringInput != null)
            {
                _steeringInput.currentSpatialVelocity = Vector3.zero;
                _steeringInput.currentPlanarVelocity = Vector3.zero;
                _steeringInput.currentFullVelocity = Vector3.zero;
                _steeringInput.currentAngularSpeed = 0f;
            }

            if (!_stopped)
            {
                _stopped = true;
                if (_mover != null)
                {
                    _mover.Stop();
                }
            }
        }

        // The steering loop itself is the project's: its steerable unit overrides this and runs the loop.
        protected virtual void Steer(float deltaTime)
        {
        }

        /// <summary>
        /// Asked by the path steering while the unit follows a path.
        /// </summary>
        internal UnitNavigationEventMessage.Event CheckStuck(float deltaTime)
        {
            // A unit at rest starts its stuck clock when it sets off, not when it last moved.
            if (_stopped)
            {
                _stuckCheckLastMove = Time.time;
            }

            if (IsStuck(deltaTime))
            {
                return UnitNavigationEventMessage.Event.Stuck;
            }

            if (IsRoughlyStuck(deltaTime))
            {
                return UnitNavigationEventMessage.Event.RoughlyStuck;
            }

            return UnitNavigationEventMessage.Event.None;
        }

        /// <summary>
        /// True once the unit has moved slower than its minimum speed for stopIfStuckForSeconds;
        /// the timer then starts again.
        /// </summary>
        internal virtual bool IsStuck(float deltaTime)
        {
            var minSpeed = _unit != null ? _unit.minimumSpeed : 0f;
            if (_actualVelocity.sqrMagnitude > minSpeed * minSpeed)
            {
                _stuckCheckLastMove = Time.time;
                return false;
            }

            bool stuck = (Time.time - _stuckCheckLastMove) > stopIfStuckForSeconds;
            if (stuck)
            {
                _stuckCheckLastMove = Time.time;
            }

            return stuck;
        }

        /// <summary>
        /// The coarse check is left to subclasses; here it never reports.
        /// </summary>
        protected virtual bool IsRoughlyStuck(float deltaTime)
        {
            return false;
        }

        /// <summary>
        /// Turns the unit towards where it is going.
        /// </summary>
        private sealed class AlignWithVelocity : IOrientationBehaviour
        {
            public void GetOrientation(SteeringInput input, OrientationOutput output)
            {
                var direction = input.currentPlanarVelocity;
                if (direction.sqrMagnitude < 0.0001f)
                {
                    return;
                }

                output.desiredOrientation = direction.normalized;
                output.desiredAngularAcceleration = input.maxAngularAcceleration;
            }
        }
    }
}

namespace Apex.Steering.HeightNavigation
{
    public struct HeightNavigationOutput
    {
        public bool isGrounded;
        public Vector3 finalVelocity;
    }

    public interface IHeightNavigator
    {
        HeightNavigationOutput GetHeightOutput(SteeringInput input, float effectiveMaxSpeed);
    }

    /// <summary>
    /// Keeps the unit on the ground of the grid it stands on; the grids are flat, so the ground
    /// height is the grid's height. Off the grids the velocity is left as it is.
    /// </summary>
    public class GroundHeightNavigator : IHeightNavigator
    {
        private readonly Transform _transform;

        public GroundHeightNavigator(Transform transform)
        {
            _transform = transform;
        }

        public HeightNavigationOutput GetHeightOutput(SteeringInput input, float effectiveMaxSpeed)
        {
            var output = new HeightNavigationOutput();
            if (input.grid == null)
            {
                output.finalVelocity = input.currentSpatialVelocity;
                return output;
            }

            var velocity = input.currentPlanarVelocity;
            var heightGap = input.grid.bounds.center.y - _transform.position.y;
            if (input.deltaTime > 0f)
            {
                velocity.y = Mathf.Clamp(heightGap / input.deltaTime, -effectiveMaxSpeed, effectiveMaxSpeed);
            }

            output.isGrounded = true;
            output.finalVelocity = velocity;
            return output;
        }
    }
}
