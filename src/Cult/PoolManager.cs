/*
 * Registers itself as the shared pool manager on Awake and wraps Lean Pool spawning and despawning
 * in overloads that fill in a default parent, a zero position or an identity rotation.
 * InitializeDefaultParent should run before any spawn that uses the default parent: it sets that
 * parent and Lean Pool's container, then creates ObjectPoolManager instances for hit particles,
 * blood decals and other prefabs taken from the PrefabsManager. The SpawnAndDespawnAfter family
 * spawns an object and schedules its return to the pool in one call, and can tint it for a player.
 */
using Lean.Pool;
using UnityEngine;

namespace Cult
{
    public class PoolManager : MonoBehaviour
    {
        private const float DEFAULT_DESPAWN_TIME = 5f;
        /// <summary>
        /// Null until InitializeDefaultParent runs; overloads that use it pass that null to Lean
        /// Pool until then.
        /// </summary>
        private Transform _defaultParent;

        private void Awake()
        {
            // Other classes reach the manager through CGC.i.poolManager, so the last instance to
            // wake is the one in use.
            CGC.i.poolManager = this;
        }

        internal void InitializeDefaultParent(Parents parents)
        {
            _defaultParent = parents.spawnParent;
            LeanPool.leanPoolsParent = parents.leanPoolsParent;
            InitializeObjectPoolManagers();
        }

        public GameObject Spawn(GameObject original)
        {
            return Spawn(original, _defaultParent);
        }

        public GameObject Spawn(GameObject original, Transform parent)
        {
            return LeanPool.Spawn(original, Vector3.zero, Quaternion.identity, parent);
        }
        public GameObject Spawn(GameObject original, Transform parent, Player player)
        {
            GameObject newFXa = LeanPool.Spawn(original, Vector3.zero, Quaternion.identity, parent);
            // The colour is set after spawning, so a reused pooled object is recoloured for the
            // new player.
            SetProperPrefabColor(newFXa, player);
            return newFXa;
        }
        /// <summary>
        /// A call with only a prefab and a position resolves to the exact two-argument overload
        /// below rather than this one, so such calls get no parent instead of the default parent.
        /// </summary>
        public GameObject Spawn(GameObject original, Vector3 position, Quaternion rotation = default(Quaternion))
        {
            return LeanPool.Spawn(original, position, rotation, _defaultParent);
        }

        public GameObject Spawn(GameObject original, Vector3 position)
        {
            // Unlike most overloads here, no parent is passed.
            return LeanPool.Spawn(original, position, Quaternion.identity);
        }

        public GameObject Spawn(GameObject original, Vector3 position, Quaternion rotation, Transform parent)
        {
            return LeanPool.Spawn(original, position, rotation, parent);
        }

        public T Spawn<T>(T original) where T : Component
        {
            return Spawn<T>(original, _defaultParent);
        }
        
        public T Spawn<T>(T original, Transform parent) where T : Component
        {
            return LeanPool.Spawn(original, Vector3.zero, Quaternion.identity, parent);
        }

        internal T Spawn<T>(T original, Vector3 position) where T : Component
        {
            return LeanPool.Spawn(original, position, Quaternion.identity);
        }

        internal T Spawn<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Component
        {
            return LeanPool.Spawn(original, position, rotation, parent);
        }

        public void Despawn(GameObject clone, float delay = 0)
        {
            LeanPool.Despawn(clone, delay);
        }

        /// <summary>
        /// Besides despawning, the ref overloads null the caller's variable, so the pooled object
        /// cannot be touched by mistake after it is returned.
        /// </summary>
        public void Despawn(ref GameObject clone, float delay = 0)
        {
            LeanPool.Despawn(clone, delay);
            clone = null;
        }

        public void Despawn(Component clone, float delay = 0)
        {
            LeanPool.Despawn(clone, delay);
        }

        public void Despawn<T>(ref T clone, float delay = 0) where T : Component
        {
            LeanPool.Despawn(clone, delay);
            clone = null;
        }

        /// <summary>
        /// Each constructor call pairs a prefab with two counts; the penitent and defender hits
        /// pass -1 as the second. The created objects are not kept here.
        /// </summary>
        void InitializeObjectPoolManagers()
        {
            PrefabsManager p = GameFlowController.i.PrefabsManager;
            OnHitParticles o = p.Particles.onHitParticles;
            new ObjectPoolManager(o.fighterPunch, 100, 50);
            new ObjectPoolManager(o.purifierHit, 150, 50);
            new ObjectPoolManager(o.penitentHit, 50, -1);
            new ObjectPoolManager(o.defenderHit, 50, -1);
            new ObjectPoolManager(o.genericHitHuman, 150, 50);
            new ObjectPoolManager(o.ascendentOneHit, 40, 20);
            new ObjectPoolManager(p.objectsToCreateIfNeeded.indicatorsManager.gameObject, 0, 80);
            GameObject[] bloodDecals = p.Decals.bloodDecals;
            // One pool per blood decal prefab, each with the same two counts.
            foreach (GameObject bloodDecal in bloodDecals)
            {
                new ObjectPoolManager(bloodDecal, 20, 10);
            }
            new ObjectPoolManager(p.modifierDescriptors.Neutral.prefab, 0, 100);
        }

        /// <summary>
        /// A null prefab returns null without spawning. Otherwise the despawn is scheduled at once,
        /// so the returned object goes back to the pool after despawnAfterTime seconds, five when a
        /// caller uses the default.
        /// </summary>
        internal GameObject SpawnAndDespawnAfter(GameObject prefab, Vector3 position, float despawnAfterTime, Quaternion rotation, Transform parent)
        {
            if (prefab != null)
            {
                GameObject newObject = Spawn(prefab, position, rotation, parent);
                Despawn(newObject, despawnAfterTime);
                return newObject;
            }
            return null;
        }
        public GameObject SpawnAndDespawnAfter(GameObject prefab, Vector3 spawnPos, float despawnTime)
        {
            return SpawnAndDespawnAfter(prefab, spawnPos, despawnTime, Quaternion.identity, _defaultParent);
        }

        /// <summary>
        /// The rotation defaults to default(Quaternion), all zeros, not Quaternion.identity.
        /// </summary>
        internal  GameObject SpawnAndDespawnAfter(GameObject prefab, Vector3 position, float despawnAfterTime = DEFAULT_DESPAWN_TIME, Quaternion rotation = default(Quaternion))
        {
            return SpawnAndDespawnAfter(prefab, position, despawnAfterTime, rotation, _defaultParent);
        }
        /// <summary>
        /// Spawned under the default parent, then tinted for the player when the prefab has a
        /// PlayersVFXColor.
        /// </summary>
        internal GameObject SpawnAndDespawnAfter(GameObject prefab, Vector3 position, Player player, float despawnAfterTime = DEFAULT_DESPAWN_TIME, Quaternion rotation = default(Quaternion))
        {
            GameObject vfx = SpawnAndDespawnAfter(prefab, position, despawnAfterTime, rotation, _defaultParent);
            SetProperPrefabColor(vfx, player);
            return vfx;
        }
        private void SetProperPrefabColor(GameObject prefab, Player player)
        {
            // Prefabs without PlayersVFXColor keep their own colours.
            PlayersVFXColor PlayersVFXColor = prefab.GetComponent<PlayersVFXColor>();
            if (PlayersVFXColor != null)
            {
                PlayersVFXColor.Initialize(player);
            }
        }

        internal GameObject SpawnAndDespawnAfter(GameObject prefab, Transform parent, float despawnAfterTime = DEFAULT_DESPAWN_TIME)
        {
            return SpawnAndDespawnAfter(prefab, Vector3.zero, despawnAfterTime, Quaternion.identity, parent);
        }

        internal GameObject SpawnAndDespawnAfter(GameObject prefab, Vector3 position, Quaternion rotation)
        {
            return SpawnAndDespawnAfter(prefab, position, DEFAULT_DESPAWN_TIME, rotation, _defaultParent);
        }

        /// <summary>
        /// Spawns at the parent's origin and then moves the object to the given position, so
        /// position is in world space while the object stays a child of parent.
        /// </summary>
        internal GameObject SpawnAndDespawnAfterWithGlobalPosition(GameObject prefab, Vector3 position, Transform parent, float despawnAfterTime = DEFAULT_DESPAWN_TIME)
        {
            GameObject newGameObject = SpawnAndDespawnAfter(prefab, Vector3.zero, despawnAfterTime, Quaternion.identity, parent);
            newGameObject.transform.position = position;
            return newGameObject;
        }

        /// <summary>
        /// The generic forms mirror the GameObject ones but return the component.
        /// </summary>
        internal T SpawnAndDespawnAfter<T>(T prefab, Transform parent, float despawnAfterTime = DEFAULT_DESPAWN_TIME) where T : Component
        {
            return SpawnAndDespawnAfter<T>(prefab, Vector3.zero, despawnAfterTime, Quaternion.identity, parent);
        }

        internal T SpawnAndDespawnAfter<T>(T prefab, Vector3 position, float despawnAfterTime, Quaternion rotation, Transform parent) where T : Component
        {
            if (prefab != null)
            {
                T newScript = Spawn<T>(prefab, position, rotation, parent);
                Despawn(newScript, despawnAfterTime);
                return newScript;
            }
            return null;
        }

        public T SpawnAndDespawnAfter<T>(T prefab, Vector3 spawnPos, float despawnTime) where T : Component
        {
            return SpawnAndDespawnAfter<T>(prefab, spawnPos, despawnTime, Quaternion.identity, _defaultParent);
        }
    }
}
