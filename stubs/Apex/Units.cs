// Plain stand-in for the Apex library's units (Apex.Units): the unit component, the facade through which scripts order a unit, and transient groups of units.
using System.Collections.Generic;
using Apex.Common;
using Apex.PathFinding;
using Apex.Services;
using Apex.Steering;
using Apex.WorldGeometry;
using UnityEngine;

namespace Apex.Units
{
    public interface IUnitProperties : IHaveAttributes
    {
        float radius { get; }

        bool isMovable { get; }

        float minimumSpeed { get; }
    }

    /// <summary>
    /// What moves a unit: path orders and their state.
    /// </summary>
    public interface IMovingObject
    {
        Vector3 velocity { get; }

        Vector3? nextNodePosition { get; }

        Path currentPath { get; }

        IEnumerable<Vector3> currentWaypoints { get; }

        void MoveTo(Vector3 position, bool append);

        void Stop();

        void Wait(float? seconds);

        void Resume();
    }

    public interface IGroupable<T>
    {
        TransientGroup<T> transientGroup { get; set; }
    }

    /// <summary>
    /// A unit as seen by scripts: its properties and its movement orders.
    /// </summary>
    public interface IUnitFacade : IPositioned, IMovingObject
    {
        GameObject gameObject { get; }

        Collider collider { get; }

        AttributeMask attributes { get; }

        float radius { get; }

        float minimumSpeed { get; }

        bool isMovable { get; }

        bool isAlive { get; set; }
    }

    /// <summary>
    /// The unit's own properties; it also holds the unit's facade.
    /// </summary>
    public class UnitComponent : MonoBehaviour, IUnitProperties
    {
        public float radius = 0.5f;
        public bool isMovable = true;
        public float minimumSpeed = 0.1f;

        [SerializeField]
        private int _attributes;

        private UnitFacade _facade;

        public AttributeMask attributes
        {
            get { return _attributes; }
            set { _attributes = value; }
        }

        float IUnitProperties.radius
        {
            get { return radius; }
        }

        bool IUnitProperties.isMovable
        {
            get { return isMovable; }
        }

        float IUnitProperties.minimumSpeed
        {
            get { return minimumSpeed; }
        }

        internal UnitFacade GetFacade(bool createIfMissing)
        {
            if (_facade == null && createIfMissing)
            {
                _facade = new UnitFacade(this);
            }

            return _facade;
        }
    }

    /// <summary>
    /// Forwards to the unit's components: properties to its UnitComponent, orders to its
    /// SteerableUnitComponent.
    /// </summary>
    public class UnitFacade : IUnitFacade, IGroupable<IUnitFacade>
    {
        private readonly UnitComponent _props;
        private IMovingObject _mover;

        public UnitFacade(UnitComponent props)
        {
            _props = props;
            isAlive = true;
        }

        private IMovingObject mover
        {
            get
            {
                if (_mover == null)
                {
                    _mover = _props.GetComponent<SteerableUnitComponent>();
                }

                return _mover;
            }
        }

        public GameObject gameObject
        {
            get { return _props.gameObject; }
        }

        public Vector3 position
        {
            get { return _props.transform.position; }
        }

        public Collider collider
        {
            get { return _props.GetComponent<Collider>(); }
        }

        public AttributeMask attributes
        {
            get { return _props.attributes; }
        }

        public float radius
        {
            get { return _props.radius; }
        }

        public float minimumSpeed
        {
            get { return _props.minimumSpeed; }
        }

        public bool isMovable
        {
            get { return _props.isMovable; }
        }

        public bool isAlive { get; set; }

        public TransientGroup<IUnitFacade> transientGroup { get; set; }

        public Vector3 velocity
        {
            get { return mover != null ? mover.velocity : Vector3.zero; }
        }

        public Vector3? nextNodePosition
        {
            get { return mover != null ? mover.nextNodePosition : null; }
        }

        public Path currentPath
        {
            get { return mover != null ? mover.currentPath : null; }
        }

        public IEnumerable<Vector3> currentWaypoints
        {
            get { return mover != null ? mover.currentWaypoints : null; }
        }

        public void MoveTo(Vector3 position, bool append)
        {
            if (mover != null && isMovable)
            {
                mover.MoveTo(position, append);
            }
        }

        public void Stop()
        {
            if (mover != null)
            {
                mover.Stop();
            }
        }

        public void Wait(float? seconds)
        {
            if (mover != null)
            {
                mover.Wait(seconds);
            }
        }

        public void Resume()
        {
            if (mover != null)
            {
                mover.Resume();
            }
        }
    }

    public static class UnitFacadeExtensions
    {
        public static IUnitFacade GetUnitFacade(this GameObject unitObject, bool createIfMissing = true)
        {
            return GameServices.gameStateManager.GetUnitFacade(unitObject, createIfMissing);
        }

        public static IUnitFacade GetUnitFacade(this Component unitComponent, bool createIfMissing = true)
        {
            return unitComponent == null ? null : GameServices.gameStateManager.GetUnitFacade(unitComponent.gameObject, createIfMissing);
        }
    }

    /// <summary>
    /// Units ordered together. The first member is the model unit.
    /// </summary>
    public class TransientGroup<T>
    {
        private readonly List<T> _members = new List<T>();

        public TransientGroup(IEnumerable<T> members)
        {
            foreach (var member in members)
            {
                if (member == null)
                {
                    continue;
                }

                _members.Add(member);
                var groupable = member as IGroupable<T>;
                if (groupable != null)
                {
                    groupable.transientGroup = this;
                }
            }
        }

        public int count
        {
            get { return _members.Count; }
        }

        public T this[int index]
        {
            get { return _members[index]; }
        }

        public T modelUnit
        {
            get { return _members.Count > 0 ? _members[0] : default(T); }
        }

        public void Remove(T member)
        {
            _members.Remove(member);
        }

        /// <summary>
        /// Orders every member to the destination.
        /// </summary>
        public void MoveTo(Vector3 position, bool append)
        {
            for (int i = 0; i < _members.Count; i++)
            {
                var unit = _members[i] as IUnitFacade;
                if (unit != null)
                {
                    unit.MoveTo(position, append);
                }
            }
        }
    }

    public static class GroupingManager
    {
        /// <summary>
        /// A group of the given units; null entries are skipped.
        /// </summary>
        public static TransientGroup<IUnitFacade> CreateGroup(IUnitFacade[] units)
        {
            return new TransientGroup<IUnitFacade>(units);
        }
    }
}
