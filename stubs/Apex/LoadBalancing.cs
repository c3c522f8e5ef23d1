// Plain stand-in for the Apex library's load balancing (Apex.LoadBalancing): items updated at their own intervals from the frame loop, and one-off delayed actions.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Apex.LoadBalancing
{
    public interface ILoadBalanced
    {
        /// <summary>
        /// False makes the balancer drop the item after one update.
        /// </summary>
        bool repeat { get; }

        /// <summary>
        /// Returns a new interval, or null to keep the current one.
        /// </summary>
        float? ExecuteUpdate(float deltaTime, float nextInterval);
    }

    public interface ILoadBalancer
    {
        void Add(ILoadBalanced item, float interval, bool delayFirstUpdate);

        void Remove(ILoadBalanced item);
    }

    /// <summary>
    /// Runs each added item whenever its interval has passed; the balancers are ticked once per
    /// frame by a hidden component.
    /// </summary>
    public class LoadBalancer : ILoadBalancer
    {
        private sealed class Entry
        {
            public ILoadBalanced item;
            public float interval;
            public float lastUpdate;
            public float nextUpdate;
        }

        private static readonly List<LoadBalancer> _all = new List<LoadBalancer>();
        private static LoadBalancer _default;

        private readonly List<Entry> _entries = new List<Entry>();

        static LoadBalancer()
        {
            // A reset of the engine's scenes also drops every scheduled item.
            EngineLoop.ResetHooks += () =>
            {
                for (int i = 0; i < _all.Count; i++)
                {
                    _all[i]._entries.Clear();
                }
            };
        }

        public LoadBalancer()
        {
            _all.Add(this);
        }

        public static LoadBalancer defaultBalancer
        {
            get
            {
                if (_default == null)
                {
                    _default = new LoadBalancer();
                }

                LoadBalancerRunner.Ensure();
                return _default;
            }
        }

        public void Add(ILoadBalanced item, float interval, bool delayFirstUpdate)
        {
            LoadBalancerRunner.Ensure();
            var now = Time.time;
            _entries.Add(new Entry
            {
                item = item,
                interval = interval,
                lastUpdate = now,
                nextUpdate = delayFirstUpdate ? now + interval : now
            });
        }

        public void Remove(ILoadBalanced item)
        {
            for (int i = _entries.Count - 1; i >= 0; i--)
            {
                if (ReferenceEquals(_entries[i].item, item))
                {
                    _entries.RemoveAt(i);
                }
            }
        }

        /// <summary>
        /// Runs every item that is due at the current time.
        /// </summary>
        internal void Update()
        {
            var now = Time.time;
            // A snapshot, so items may add or remove items while they run.
            var due = new List<Entry>();
            for (int i = 0; i < _entries.Count; i++)
            {
                if (_entries[i].nextUpdate <= now)
                {
                    due.Add(_entries[i]);
                }
            }

            for (int i = 0; i < due.Count; i++)
            {
                var entry = due[i];
                if (!_entries.Contains(entry))
                {
                    continue;
                }

                var newInterval = entry.item.ExecuteUpdate(now - entry.lastUpdate, entry.interval);
                entry.lastUpdate = now;
                if (!entry.item.repeat)
                {
                    _entries.Remove(entry);
                    continue;
                }

                if (newInterval.HasValue)
                {
                    entry.interval = newInterval.Value;
                }

                entry.nextUpdate = now + entry.interval;
            }
        }

        internal static void UpdateAll()
        {
            for (int i = 0; i < _all.Count; i++)
            {
                _all[i].Update();
            }
        }
    }

    /// <summary>
    /// The hidden component whose Update ticks every balancer; made again if its object is gone.
    /// </summary>
    internal sealed class LoadBalancerRunner : MonoBehaviour
    {
        private static LoadBalancerRunner _instance;

        static LoadBalancerRunner()
        {
            // A reset of the engine's scenes drops the runner's registration, even of a runner made while the scenes
            // were being torn down, so the next use makes a new one.
            EngineLoop.ResetHooks += () => _instance = null;
        }

        internal static void Ensure()
        {
            if (_instance == null)
            {
                var go = new GameObject("Apex Load Balancer");
                go.hideFlags = HideFlags.HideAndDontSave;
                _instance = go.AddComponent<LoadBalancerRunner>();
            }
        }

        private void Update()
        {
            LoadBalancer.UpdateAll();
        }
    }

    /// <summary>
    /// The balancers of the navigation parts.
    /// </summary>
    public static class NavLoadBalancer
    {
        private static LoadBalancer _scanners;

        public static LoadBalancer scanners
        {
            get
            {
                if (_scanners == null)
                {
                    _scanners = new LoadBalancer();
                }

                LoadBalancerRunner.Ensure();
                return _scanners;
            }
        }
    }

    /// <summary>
    /// Runs an action through a balancer, first after interval seconds when delayFirstUpdate is set,
    /// and again every interval until it returns true.
    /// </summary>
    public static class LoadBalancedActionPool
    {
        private sealed class RepeatableAction : ILoadBalanced
        {
            private readonly Func<float, bool> _action;

            public RepeatableAction(Func<float, bool> action)
            {
                _action = action;
                repeat = true;
            }

            public bool repeat { get; private set; }

            public float? ExecuteUpdate(float deltaTime, float nextInterval)
            {
                if (_action(deltaTime))
                {
                    repeat = false;
                }

                return null;
            }
        }

        public static void Execute(ILoadBalancer balancer, Func<float, bool> action, float interval, bool delayFirstUpdate)
        {
            balancer.Add(new RepeatableAction(action), interval, delayFirstUpdate);
        }
    }
}
