// Plain stand-in for the Lean Pool asset (Lean.Pool, Lean.LeanClassPool): real pooling of GameObjects. A despawned clone is
// deactivated, parked under its pool, and handed out again by the next spawn of the same prefab.
using System.Collections.Generic;
using UnityEngine;

namespace Lean
{
    // A store of spare plain objects, so the pools' delay records are reused instead of reallocated.
    public static class LeanClassPool<T> where T : class, new()
    {
        public static List<T> cache = new List<T>();

        public static T Spawn()
        {
            if (cache.Count == 0)
            {
                return new T();
            }
            int last = cache.Count - 1;
            T item = cache[last];
            cache.RemoveAt(last);
            return item;
        }

        public static void Despawn(T item)
        {
            if (item != null)
            {
                cache.Add(item);
            }
        }
    }
}

namespace Lean.Pool
{
    public class LeanGameObjectPool : MonoBehaviour
    {
        // A clone that is to be despawned once Remaining seconds have passed.
        public class Delay
        {
            public GameObject Clone;
            public float Remaining;
        }

        public static List<LeanGameObjectPool> Instances = new List<LeanGameObjectPool>();

        public GameObject Prefab;
        // Most clones this pool makes; 0 or less means no limit.
        public int Capacity;
        // When full, reuse the oldest spawned clone instead of refusing.
        public bool Recycle;
        // Clones made up front by PreloadAll.
        public int Preload;

        private readonly List<GameObject> _spawned = new List<GameObject>();
        private readonly List<GameObject> _despawned = new List<GameObject>();
        private readonly List<Delay> _delays = new List<Delay>();

        private int Total
        {
            get { return _spawned.Count + _despawned.Count; }
        }

        protected virtual void Awake()
        {
            Instances.Add(this);
        }

        protected virtual void OnDestroy()
        {
            Instances.Remove(this);
        }

        public void PreloadAll()
        {
            if (Prefab == null)
            {
                return;
            }
            while (Total < Preload && (Capacity <= 0 || Total < Capacity))
            {
                GameObject clone = CreateClone(Vector3.zero, Quaternion.identity, transform);
                clone.SetActive(false);
                _despawned.Add(clone);
            }
        }

        public GameObject Spawn(Vector3 position, Quaternion rotation, Transform parent)
        {
            if (Prefab == null)
            {
                return null;
            }
            GameObject clone = null;
            while (clone == null && _despawned.Count > 0)
            {
                int last = _despawned.Count - 1;
                clone = _despawned[last];
                _despawned.RemoveAt(last);
            }
            if (clone == null)
            {
                _spawned.RemoveAll(s => s == null);
                if (Capacity > 0 && _spawned.Count >= Capacity)
                {
                    if (!Recycle)
                    {
                        return null;
                    }
                    clone = _spawned[0];
                    _spawned.RemoveAt(0);
                    CancelDelay(clone);
                }
                else
                {
                    clone = CreateClone(position, rotation, parent);
                }
            }
            Transform cloneTransform = clone.transform;
            cloneTransform.SetParent(parent, false);
            cloneTransform.position = position;
            cloneTransform.rotation = rotation;
            clone.SetActive(true);
            _spawned.Add(clone);
            // No spawn notification is sent here; depending on its Notification setting, Lean Pool
            // messages the clone's OnSpawn or calls IPoolable.OnSpawn.
            return clone;
        }

        internal bool Owns(GameObject clone)
        {
            return _spawned.Contains(clone) || _despawned.Contains(clone);
        }

        public void Despawn(GameObject clone, float delay = 0f)
        {
            CancelDelay(clone);
            if (delay > 0f)
            {
                Delay record = LeanClassPool<Delay>.Spawn();
                record.Clone = clone;
                record.Remaining = delay;
                _delays.Add(record);
                return;
            }
            if (!_spawned.Remove(clone))
            {
                return;
            }
            // Likewise, no OnDespawn notification is sent before the clone is parked.
            clone.SetActive(false);
            clone.transform.SetParent(transform, false);
            _despawned.Add(clone);
        }

        protected virtual void Update()
        {
            for (int i = _delays.Count - 1; i >= 0; i--)
            {
                Delay record = _delays[i];
                record.Remaining -= Time.deltaTime;
                if (record.Remaining <= 0f)
                {
                    _delays.RemoveAt(i);
                    GameObject clone = record.Clone;
                    record.Clone = null;
                    LeanClassPool<Delay>.Despawn(record);
                    if (clone != null)
                    {
                        Despawn(clone);
                    }
                }
            }
        }

        private void CancelDelay(GameObject clone)
        {
            for (int i = _delays.Count - 1; i >= 0; i--)
            {
                if (_delays[i].Clone == clone)
                {
                    Delay record = _delays[i];
                    _delays.RemoveAt(i);
                    record.Clone = null;
                    LeanClassPool<Delay>.Despawn(record);
                }
            }
        }

        private GameObject CreateClone(Vector3 position, Quaternion rotation, Transform parent)
        {
            GameObject clone = Instantiate(Prefab, position, rotation, parent);
            clone.name = Prefab.name;
            return clone;
        }
    }

    public static class LeanPool
    {
        // Parent of the pools that Spawn makes on its own.
        public static Transform leanPoolsParent;

        private static readonly Dictionary<GameObject, LeanGameObjectPool> links = new Dictionary<GameObject, LeanGameObjectPool>();

        public static GameObject Spawn(GameObject prefab, Vector3 position, Quaternion rotation, Transform parent = null)
        {
            if (prefab == null)
            {
                Debug.LogError("Attempting to spawn a null prefab");
                return null;
            }
            LeanGameObjectPool pool = FindPool(prefab);
            if (pool == null)
            {
                pool = new GameObject("LeanPool (" + prefab.name + ")").AddComponent<LeanGameObjectPool>();
                pool.transform.SetParent(leanPoolsParent, false);
                pool.Prefab = prefab;
            }
            GameObject clone = pool.Spawn(position, rotation, parent);
            if (clone != null)
            {
                links[clone] = pool;
            }
            return clone;
        }

        public static T Spawn<T>(T prefab, Vector3 position, Quaternion rotation, Transform parent = null) where T : Component
        {
            if (prefab == null)
            {
                Debug.LogError("Attempting to spawn a null prefab");
                return null;
            }
            GameObject clone = Spawn(prefab.gameObject, position, rotation, parent);
            return clone != null ? clone.GetComponent<T>() : null;
        }

        public static void Despawn(Component clone, float delay = 0f)
        {
            if (clone != null)
            {
                Despawn(clone.gameObject, delay);
            }
        }

        // A clone no pool knows is destroyed instead.
        public static void Despawn(GameObject clone, float delay = 0f)
        {
            if (clone == null)
            {
                return;
            }
            LeanGameObjectPool pool;
            if (links.TryGetValue(clone, out pool) && pool != null && pool.Owns(clone))
            {
                pool.Despawn(clone, delay);
                return;
            }
            links.Remove(clone);
            Object.Destroy(clone, delay);
        }

        private static LeanGameObjectPool FindPool(GameObject prefab)
        {
            foreach (LeanGameObjectPool pool in LeanGameObjectPool.Instances)
            {
                if (pool != null && pool.Prefab == prefab)
                {
                    return pool;
                }
            }
            return null;
        }
    }
}
