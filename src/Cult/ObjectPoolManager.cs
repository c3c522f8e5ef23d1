/*
 * Wraps a Lean pool for one prefab. Each instance creates a new GameObject named after the prefab,
 * adds a LeanGameObjectPool to it and parents it under LeanPool.leanPoolsParent.
 */
using Lean.Pool;
using UnityEngine;

namespace Cult
{
    public class ObjectPoolManager
    {
        public LeanGameObjectPool manager;

        public ObjectPoolManager(GameObject prefab)
        {
            this.manager = new GameObject("LeanPool (" + prefab.name + ")").AddComponent<LeanGameObjectPool>();
            this.manager.transform.SetParent(LeanPool.leanPoolsParent);
            this.manager.Prefab = prefab;
        }

        /// <summary>
        /// Turns on recycling and clamps the preload to the capacity. Capacity 10 with preload -1
        /// or 15 preloads 10 objects. Capacity 0 keeps any non-negative preload and turns -1 into
        /// 0.
        /// </summary>
        public ObjectPoolManager(GameObject prefab, int capacity, int preload = -1)
            : this(prefab)
        {
            this.manager.Capacity = capacity;
            this.manager.Recycle = true;

            if (capacity > 0)
            {
                preload = preload < 0 ? capacity : Mathf.Min(capacity, preload);
            }
            else if (preload < 0)
            {
                preload = 0;
            }

            this.manager.Preload = preload;
            this.manager.PreloadAll();
        }
    }
}
