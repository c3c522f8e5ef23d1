// Plain stand-in for the Apex library's services (Apex.Services, Apex.Messages): the game-wide message bus, the unit navigation message, the registry of unit facades and the engine services.
using System;
using System.Collections.Generic;
using Apex.PathFinding;
using Apex.Units;
using UnityEngine;

namespace Apex.Services
{
    public interface IMessageBus
    {
        void Subscribe<T>(IHandleMessage<T> subscriber);

        void Unsubscribe<T>(IHandleMessage<T> subscriber);

        void Post<T>(T message);
    }

    /// <summary>
    /// Delivers each posted message at once to every subscriber of its type, in subscription order.
    /// </summary>
    public class BasicMessageBus : IMessageBus
    {
        private readonly Dictionary<Type, List<object>> _subscribers = new Dictionary<Type, List<object>>();

        public void Subscribe<T>(IHandleMessage<T> subscriber)
        {
            List<object> list;
            if (!_subscribers.TryGetValue(typeof(T), out list))
            {
                list = new List<object>();
                _subscribers.Add(typeof(T), list);
            }

            if (!list.Contains(subscriber))
            {
                list.Add(subscriber);
            }
        }

        public void Unsubscribe<T>(IHandleMessage<T> subscriber)
        {
            List<object> list;
            if (_subscribers.TryGetValue(typeof(T), out list))
            {
                list.Remove(subscriber);
            }
        }

        public void Post<T>(T message)
        {
            List<object> list;
            if (!_subscribers.TryGetValue(typeof(T), out list) || list.Count == 0)
            {
                return;
            }

            // A copy, so handlers may subscribe or unsubscribe while the message is delivered.
            var handlers = list.ToArray();
            for (int i = 0; i < handlers.Length; i++)
            {
                ((IHandleMessage<T>)handlers[i]).Handle(message);
            }
        }
    }

    /// <summary>
    /// The game-wide services, each created on first use.
    /// </summary>
    public static class GameServices
    {
        private static IMessageBus _messageBus;
        private static GameStateManager _gameStateManager;
        private static IPathService _pathService;

        static GameServices()
        {
            // A reset of the engine's scenes starts the services afresh.
            EngineLoop.ResetHooks += () =>
            {
                if (_pathService != null)
                {
                    _pathService.Dispose();
                }

                _messageBus = null;
                _gameStateManager = null;
                _pathService = null;
            };
        }

        public static IMessageBus messageBus
        {
            get
            {
                if (_messageBus == null)
                {
                    _messageBus = new BasicMessageBus();
                }

                return _messageBus;
            }
        }

        public static GameStateManager gameStateManager
        {
            get
            {
                if (_gameStateManager == null)
                {
                    _gameStateManager = new GameStateManager();
                }

                return _gameStateManager;
            }
        }

        public static IPathService pathService
        {
            get
            {
                if (_pathService == null)
                {
                    _pathService = new PathService();
                }

                return _pathService;
            }
        }
    }

    /// <summary>
    /// Hands out the facade of a unit and holds the player's current unit selection.
    /// </summary>
    public class GameStateManager
    {
        private readonly UnitSelection _unitSelection = new UnitSelection();

        public UnitSelection unitSelection
        {
            get { return _unitSelection; }
        }

        /// <summary>
        /// The facade of the unit on the GameObject; null when it has no UnitComponent.
        /// </summary>
        public IUnitFacade GetUnitFacade(GameObject unitObject, bool createIfMissing = true)
        {
            if (unitObject == null)
            {
                return null;
            }

            var props = unitObject.GetComponent<UnitComponent>();
            if (props == null)
            {
                return null;
            }

            return props.GetFacade(createIfMissing);
        }
    }

    public class UnitSelection
    {
        private readonly TransientGroup<IUnitFacade> _selected = new TransientGroup<IUnitFacade>(new IUnitFacade[0]);

        public TransientGroup<IUnitFacade> selected
        {
            get { return _selected; }
        }
    }

    public interface IPhysics
    {
        Collider[] OverlapSphere(Vector3 position, float radius, int layerMask);
    }

    /// <summary>
    /// The engine's physics and main camera behind the library's service names.
    /// </summary>
    public static class UnityServices
    {
        private sealed class UnityPhysics : IPhysics
        {
            public Collider[] OverlapSphere(Vector3 position, float radius, int layerMask)
            {
                return Physics.OverlapSphere(position, radius, layerMask);
            }
        }

        private static readonly IPhysics _physics = new UnityPhysics();

        public static IPhysics physics
        {
            get { return _physics; }
        }

        public static Camera mainCamera
        {
            get { return Camera.main; }
        }
    }
}

namespace Apex.Messages
{
    /// <summary>
    /// Posted on the message bus when a unit's navigation ends or runs into trouble.
    /// </summary>
    public class UnitNavigationEventMessage
    {
        public enum Event
        {
            None,
            DestinationReached,
            Stuck,
            RoughlyStuck,
            StoppedByRequest,
            StoppedNoRouteExists,
            StoppedDestinationBlocked,
            StoppedUnitOutsideGrid,
            StoppedRequestDecayed
        }

        public UnitNavigationEventMessage(GameObject entity)
        {
            this.entity = entity;
        }

        public GameObject entity { get; private set; }

        public Event eventCode { get; set; }

        public Vector3 destination { get; set; }

        public Vector3[] pendingWaypoints { get; set; }

        public bool isHandled { get; set; }
    }
}
