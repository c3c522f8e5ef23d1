// Plain stand-in for the Apex library's steering components (Apex.Steering.Components, with IFormation and Apex.Input's InputController): path following, unit avoidance, the unit scanner, the speed component and the other components the project's units carry.
using System;
using System.Collections.Generic;
using Apex.DataStructures;
using Apex.LoadBalancing;
using Apex.Messages;
using Apex.PathFinding;
using Apex.Services;
using Apex.Units;
using Apex.Utilities;
using Apex.WorldGeometry;
using UnityEngine;

namespace Apex.Steering.Components
{
    /// <summary>
    /// A steering behaviour on the unit's GameObject; it registers with the unit while enabled.
    /// </summary>
    public abstract class SteeringComponent : MonoBehaviour, ISteeringBehaviour
    {
        public int priority = 0;

        int ISteeringBehaviour.priority
        {
            get { return priority; }
        }

        public void GetSteering(SteeringInput input, SteeringOutput output)
        {
            GetDesiredSteering(input, output);
        }

        public abstract void GetDesiredSteering(SteeringInput input, SteeringOutput output);

        protected virtual void OnEnable()
        {
            var unit = GetComponent<SteerableUnitComponent>();
            if (unit != null)
            {
                unit.RegisterSteeringBehavior(this);
            }
        }

        protected virtual void OnDisable()
        {
            var unit = GetComponent<SteerableUnitComponent>();
            if (unit != null)
            {
                unit.UnregisterSteeringBehavior(this);
            }
        }

        /// <summary>
        /// The acceleration that turns the planar velocity into desiredVelocity within this frame,
        /// limited by the unit's maximum acceleration.
        /// </summary>
        protected static Vector3 AccelerationTowards(Vector3 desiredVelocity, SteeringInput input)
        {
            var dt = Mathf.Max(input.deltaTime, 0.0001f);
            return Vector3.ClampMagnitude((desiredVelocity - input.currentPlanarVelocity) / dt, input.maxAcceleration);
        }
    }

    /// <summary>
    /// A steering behaviour that heads for a point and counts as arrived within arrivalDistance.
    /// </summary>
    public abstract class ArrivalBase : SteeringComponent
    {
        public float arrivalDistance = 0.5f;

        /// <summary>
        /// Full speed towards the target; when slowDown is set the speed drops over the last
        /// stretch (the braking distance, and at least twice arrivalDistance) so the unit comes to
        /// rest close to the target.
        /// </summary>
        protected Vector3 Seek(Vector3 target, SteeringInput input, bool slowDown)
        {
            var offset = (target - transform.position).OnlyXZ();
            var distance = offset.magnitude;
            if (distance < 0.0001f)
            {
                return AccelerationTowards(Vector3.zero, input);
            }

            var speed = input.desiredSpeed;
            if (slowDown && input.maxDeceleration > 0f)
            {
                var slowingDistance = Mathf.Max((speed * speed) / (2f * input.maxDeceleration), 2f * arrivalDistance);
                if (distance < slowingDistance)
                {
                    speed *= distance / slowingDistance;
                }
            }

            var heading = offset / distance;
            var acceleration = AccelerationTowards(heading * speed, input);
            if (acceleration.sqrMagnitude < 0.0001f)
            {
                // Already at the wanted velocity: keep pushing along the heading and let the
                // steering loop cap the speed, since a zero acceleration with output makes the loop
                // drop the velocity.
                acceleration = heading * input.maxAcceleration;
            }

            return acceleration;
        }
    }

    /// <summary>
    /// Follows the path of the last MoveTo node by node, then the appended waypoints, and posts
    /// UnitNavigationEventMessage when the destination is reached, the unit gets stuck or no path
    /// can be had.
    /// </summary>
    public class SteerForPathComponent : ArrivalBase, INeedPath
    {
        private readonly Queue<Vector3> _waypoints = new Queue<Vector3>();
        private Path _path;
        private IPathRequest _pendingRequest;
        private Vector3 _destination;
        private SteerableUnitComponent _unit;

        public Vector3? nextNodePosition
        {
            get
            {
                if (_path == null || _path.count == 0)
                {
                    return null;
                }

                return _path.Peek().position;
            }
        }

        public Path currentPath
        {
            get { return _path; }
        }

        public IEnumerable<Vector3> currentWaypoints
        {
            get { return _waypoints; }
        }

        private SteerableUnitComponent unit
        {
            get
            {
                if (_unit == null)
                {
                    _unit = GetComponent<SteerableUnitComponent>();
                }

                return _unit;
            }
        }

        /// <summary>
        /// append adds the destination as a waypoint after the current route; otherwise it replaces
        /// the route.
        /// </summary>
        public void MoveTo(Vector3 position, bool append)
        {
            if (append && (_path != null || _pendingRequest != null))
            {
                _waypoints.Enqueue(position);
                return;
            }

            _waypoints.Clear();
            RequestPath(position);
        }

        public void Stop()
        {
            _path = null;
            _pendingRequest = null;
            _waypoints.Clear();
        }

        /// <summary>
        /// Asks for a path to the destination without following it; the callback gets its points,
        /// starting with the unit's position. It is not called when no path can be had.
        /// </summary>
        public void CalculatePath(Vector3 destination, Action<List<Vector3>> callback)
        {
            var from = transform.position;
            var request = new PathRequest(from, destination, new PathPointsRequester(from, callback));
            GameServices.pathService.QueueRequest(request, pathingPriority);
        }

        public void ConsumePathResult(PathResult result)
        {
            if (result.originalRequest != _pendingRequest)
            {
                // An answer to a request that a later order or a stop replaced.
                return;
            }

            _pendingRequest = null;
            var processors = GetComponents<SteerForPathResultProcessorComponent>();
            for (int i = 0; i < processors.Length; i++)
            {
                if (processors[i].enabled && processors[i].HandleResult(result, this))
                {
                    return;
                }
            }

            switch (result.status)
            {
                case PathingStatus.Complete:
                case PathingStatus.CompletePartial:
                    _path = result.path;
                    break;

                case PathingStatus.DestinationBlocked:
                    StopAndPost(UnitNavigationEventMessage.Event.StoppedDestinationBlocked);
                    break;

                case PathingStatus.StartOutsideGrid:
                case PathingStatus.EndOutsideGrid:
                    StopAndPost(UnitNavigationEventMessage.Event.StoppedUnitOutsideGrid);
                    break;

                case PathingStatus.Decayed:
                    StopAndPost(UnitNavigationEventMessage.Event.StoppedRequestDecayed);
                    break;

                default:
                    StopAndPost(UnitNavigationEventMessage.Event.StoppedNoRouteExists);
                    break;
            }
        }

        public override void GetDesiredSteering(SteeringInput input, SteeringOutput output)
        {
            if (_path == null || unit == null)
            {
                return;
            }

            var stuck = unit.CheckStuck(input.deltaTime);
            if (stuck != UnitNavigationEventMessage.Event.None)
            {
                Post(stuck, _destination);
                if (_path == null)
                {
                    // The handler stopped or re-routed the unit.
                    return;
                }
            }

            var node = _path.Peek().position;
            var distance = (node - transform.position).OnlyXZ().magnitude;
            if (_path.count > 1)
            {
                if (distance <= arrivalDistance)
                {
                    _path.Pop();
                    node = _path.Peek().position;
                }

                output.desiredAcceleration = Seek(node, input, false);
                output.hasOutput = true;
                return;
            }

            if (distance <= arrivalDistance)
            {
                _path = null;
                if (_waypoints.Count > 0)
                {
                    RequestPath(_waypoints.Dequeue());
                    return;
                }

                Post(UnitNavigationEventMessage.Event.DestinationReached, node);
                return;
            }

            output.desiredAcceleration = Seek(node, input, _waypoints.Count == 0);
            output.hasOutput = true;
        }

        private int pathingPriority
        {
            get
            {
                var options = GetComponent<PathOptionsComponent>();
                return options != null ? options.pathingPriority : 0;
            }
        }

        private void RequestPath(Vector3 destination)
        {
            _destination = destination;
            _path = null;
            _pendingRequest = new PathRequest(transform.position, destination, this);
            GameServices.pathService.QueueRequest(_pendingRequest, pathingPriority);
        }

        private void StopAndPost(UnitNavigationEventMessage.Event eventCode)
        {
            var destination = _destination;
            Stop();
            Post(eventCode, destination);
        }

        private void Post(UnitNavigationEventMessage.Event eventCode, Vector3 destination)
        {
            var message = new UnitNavigationEventMessage(gameObject);
            message.eventCode = eventCode;
            message.destination = destination;
            message.pendingWaypoints = _waypoints.Count > 0 ? _waypoints.ToArray() : Empty<Vector3>.array;
            GameServices.messageBus.Post(message);
        }

        /// <summary>
        /// Hands the points of an answered path to a callback.
        /// </summary>
        private sealed class PathPointsRequester : INeedPath
        {
            private readonly Vector3 _from;
            private readonly Action<List<Vector3>> _callback;

            public PathPointsRequester(Vector3 from, Action<List<Vector3>> callback)
            {
                _from = from;
                _callback = callback;
            }

            public void ConsumePathResult(PathResult result)
            {
                if (result.path == null || _callback == null)
                {
                    return;
                }

                var points = new List<Vector3> { _from };
                foreach (var node in result.path)
                {
                    points.Add(node.position);
                }

                _callback(points);
            }
        }
    }

    /// <summary>
    /// Sees a path result before the path steering does; returning true means it took care of it.
    /// </summary>
    public abstract class SteerForPathResultProcessorComponent : MonoBehaviour
    {
        public abstract bool HandleResult(PathResult result, SteerForPathComponent steerer);
    }

    /// <summary>
    /// Steers around units straight ahead, as found by the unit's SteeringScanner.
    /// </summary>
    public class SteerForUnitAvoidanceComponent : SteeringComponent
    {
        // How far ahead, in seconds of walking, units are avoided.
        private const float LookAheadSeconds = 1f;

        private SteeringScanner _scanner;

        public override void GetDesiredSteering(SteeringInput input, SteeringOutput output)
        {
            if (_scanner == null)
            {
                _scanner = GetComponent<SteeringScanner>();
            }

            var self = input.unit;
            if (_scanner == null || _scanner.units == null || self == null)
            {
                return;
            }

            var velocity = input.currentPlanarVelocity;
            var speed = velocity.magnitude;
            if (speed < 0.01f)
            {
                return;
            }

            var heading = velocity / speed;
            var position = transform.position;
            var lookAhead = speed * LookAheadSeconds + self.radius;
            float nearest = float.MaxValue;
            Vector3 sideOffset = Vector3.zero;
            bool found = false;
            foreach (var other in _scanner.units)
            {
                if (other == null || other == self || !other.isAlive)
                {
                    continue;
                }

                var offset = (other.position - position).OnlyXZ();
                var along = Vector3.Dot(offset, heading);
                if (along <= 0f || along > lookAhead + other.radius || along >= nearest)
                {
                    continue;
                }

                var lateral = offset - heading * along;
                if (lateral.magnitude < self.radius + other.radius)
                {
                    nearest = along;
                    sideOffset = lateral;
                    found = true;
                }
            }

            if (!found)
            {
                return;
            }

            // Turn away from the unit's side; one dead ahead is passed on the right.
            var away = sideOffset.sqrMagnitude > 0.0001f ? -sideOffset.normalized : Vector3.Cross(Vector3.up, heading);
            var desiredVelocity = (heading + away).normalized * speed;
            output.desiredAcceleration = AccelerationTowards(desiredVelocity, input);
        }
    }

    /// <summary>
    /// Kept for the formation settings. Group moves send every member to the destination, so it
    /// adds no steering of its own.
    /// </summary>
    public class SteerForFormationComponent : ArrivalBase
    {
        public override void GetDesiredSteering(SteeringInput input, SteeringOutput output)
        {
        }
    }

    /// <summary>
    /// Kept for its settings. There are no vector fields here, so it adds no steering.
    /// </summary>
    public class SteerForVectorFieldComponent : SteeringComponent
    {
        public override void GetDesiredSteering(SteeringInput input, SteeringOutput output)
        {
        }
    }

    /// <summary>
    /// A humanoid's speeds, in units per second, and accelerations.
    /// </summary>
    public class HumanoidSpeedComponent : MonoBehaviour, IDefineSpeed
    {
        public float maximumSpeed = 5f;
        public float maxAcceleration = 40f;
        public float maxDeceleration = 40f;
        public float maxAngularAcceleration = 40f;
        public float maximumAngularSpeed = 10f;

        private float _preferredSpeed = 5f;

        public float preferredSpeed
        {
            get { return _preferredSpeed; }
        }

        float IDefineSpeed.maxAcceleration
        {
            get { return maxAcceleration; }
        }

        float IDefineSpeed.maxDeceleration
        {
            get { return maxDeceleration; }
        }

        float IDefineSpeed.maxAngularAcceleration
        {
            get { return maxAngularAcceleration; }
        }

        float IDefineSpeed.maximumAngularSpeed
        {
            get { return maximumAngularSpeed; }
        }

        public void SetPreferredSpeed(float speed)
        {
            _preferredSpeed = Mathf.Max(0f, speed);
        }
    }

    /// <summary>
    /// Finds the units around the unit every scanInterval seconds, through the navigation load
    /// balancer; the centre lies forecastDistance ahead along the unit's velocity.
    /// </summary>
    public class SteeringScanner : MonoBehaviour, ILoadBalanced
    {
        public float scanRadius = 10f;
        public float scanInterval = 0.25f;
        public float forecastDistance;
        public bool sortUnitsWithDistance = true;

        protected IUnitFacade _unitData;
        protected DynamicArray<IUnitFacade> _units;

        private readonly DistanceComparer<IUnitFacade> _comparer = new DistanceComparer<IUnitFacade>(true);
        private bool _started;

        public DynamicArray<IUnitFacade> units
        {
            get { return _units; }
        }

        public bool repeat
        {
            get { return this != null; }
        }

        private void Start()
        {
            _started = true;
            OnStartAndEnable();
        }

        protected virtual void OnEnable()
        {
            if (_started)
            {
                OnStartAndEnable();
            }
        }

        protected virtual void OnDisable()
        {
            NavLoadBalancer.scanners.Remove(this);
        }

        /// <summary>
        /// Runs on Start and on every later enable.
        /// </summary>
        protected virtual void OnStartAndEnable()
        {
            _unitData = this.GetUnitFacade();
            NavLoadBalancer.scanners.Add(this, scanInterval, true);
        }

        public float? ExecuteUpdate(float deltaTime, float nextInterval)
        {
            if (this == null)
            {
                return null;
            }

            return OnExecuteUpdate(deltaTime, nextInterval);
        }

        protected virtual float? OnExecuteUpdate(float deltaTime, float nextInterval)
        {
            var center = transform.position;
            if (_unitData != null && Math.Abs(forecastDistance) > float.Epsilon)
            {
                center += _unitData.velocity.normalized * forecastDistance;
            }

            if (_units == null)
            {
                _units = new DynamicArray<IUnitFacade>();
            }

            _units.Clear();
            var colliders = UnityServices.physics.OverlapSphere(center, scanRadius, Layers.units);
            for (int i = 0; i < colliders.Length; i++)
            {
                var other = colliders[i].gameObject.GetUnitFacade();
                if (other != null && other != _unitData && !Contains(other))
                {
                    _units.Add(other);
                }
            }

            if (sortUnitsWithDistance)
            {
                _comparer.compareTo = center;
                _units.Sort(_comparer);
            }

            return null;
        }

        public void RemoveFromUnits(IUnitFacade unit)
        {
            if (_units != null)
            {
                _units.Remove(unit);
            }
        }

        private bool Contains(IUnitFacade unit)
        {
            for (int i = 0; i < _units.count; i++)
            {
                if (_units[i] == unit)
                {
                    return true;
                }
            }

            return false;
        }
    }
}

namespace Apex.Units
{
    /// <summary>
    /// Gives each member of a group its place relative to the group's model unit.
    /// </summary>
    public interface IFormation
    {
        Vector3 GetFormationPosition(int count, int formationIndex, IUnitFacade unit);
    }
}

namespace Apex.Input
{
    /// <summary>
    /// Turns player input into orders for the selected units.
    /// </summary>
    public class InputController
    {
        public virtual void SetDestination(Vector3 destination, bool append)
        {
            GameServices.gameStateManager.unitSelection.selected.MoveTo(destination, append);
        }
    }
}
