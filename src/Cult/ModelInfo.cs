/*
 * Holds a model's rig references and the points where hit effects appear. At Start, each
 * descendant transform under the hit-points parent becomes a ModelInfoHitPoint. A hit then spawns
 * its particle at the point Calculator.WithClosestPositionTo picks for the attacker's position,
 * and each point rate-limits its own particles. The component also forwards animation flags and
 * speed to the first Animator found among its children.
 */
using System.Linq;

using MyBox;

using UnityEngine;
using UnityEngine.Serialization;

namespace Cult {
    public class ModelInfo : MonoBehaviour {
        public Transform center;
        [SerializeField] private bool _isConverter;
        [ConditionalField(nameof(_isConverter))] [SerializeField] public Transform convertingHand;

        [SerializeField] private bool _isPraying;
        [SerializeField] [ConditionalField(nameof(_isPraying))] public Transform chest;

        public Transform convertingCircleParent;

        [SerializeField] internal bool _overrideRotatingObject;
        [SerializeField] [ConditionalField(nameof(_overrideRotatingObject))] internal GameObject overridingRotationObject;


        internal SkinnedMeshRenderer[] meshes;

        [SerializeField] internal CorpseManager corpseManager;

        [SerializeField] private Transform _onHitVisualizationPointsParent;
        private ModelInfoHitPoint[] _onHitVisualizationPoints;
        private Animator _animator;

        private Animator Animator {
            get {
                if (_animator == null) {
                    _animator = GetComponentInChildren<Animator>();
                }

                return _animator;
            }
        }

        private void Start() {
            // The serialized corpseManager is replaced by the CorpseManager on this same object,
            // or by null if there is none.
            meshes = GetComponentsInChildren<SkinnedMeshRenderer>();
            corpseManager = GetComponent<CorpseManager>();

            Transform onHitPointsParentCached = _onHitVisualizationPointsParent;
            if (onHitPointsParentCached != null) {
                _onHitVisualizationPoints = onHitPointsParentCached
                       .GetComponentsInChildren<Transform>()
                       .Where(trans => trans != onHitPointsParentCached)
                       .Select(position => new ModelInfoHitPoint(position))
                       .ToArray();
            }
        }

        internal void SpawnOnHitParticle(Vector3 attackerPosition, GameObject onHitParticle) {
            // The point is chosen anew for each hit from the attacker's position, so hits from
            // different sides can land on different points.
            ModelInfoHitPoint visualizationPoint = FindClosestVisualizationPoint(attackerPosition);
            if (visualizationPoint != null) {
                visualizationPoint.TrySpawnParticle(onHitParticle);
            }
        }

        internal ModelInfoHitPoint GetClosestHitTransform(Vector3 attackerPosition) {
            return FindClosestVisualizationPoint(attackerPosition);
        }

        private ModelInfoHitPoint FindClosestVisualizationPoint(Vector3 position) {
            return Calculator.WithClosestPositionTo<ModelInfoHitPoint>(_onHitVisualizationPoints, position);
        }

        public void SetAnimationFlag(string flag, bool value) {
            if (Animator != null) {
                Animator.SetBool(flag, value);
            }
        }

        public void SetAnimatorsSpeed(float value) {
            if (Animator != null) {
                Animator.speed = value;
            }
        }
    }

    /// <summary>
    /// Wraps one hit transform as an IPosition and throttles the particles spawned on it.
    /// </summary>
    internal class ModelInfoHitPoint : IPosition {
        private const float ON_HIT_PARTICLES_DESPAWN_TIME = 2f;
        /// <summary>
        /// Minimum gap between particles at one point. With a spawn at 3.00, a hit at 3.05 is
        /// skipped because 0.05 is not above 0.1, and a hit at 3.11 spawns.
        /// </summary>
        private const float HIT_PARTICLE_IN_POINT_COOLDOWN = 0.1f;

        internal readonly Transform point;

        private float _lastTimeHitParticleSpawned;

        private PoolManager _poolManager;

        private PoolManager PoolManager {
            get {
                if (_poolManager == null) {
                    _poolManager = CGC.i.poolManager;
                }

                return _poolManager;
            }
        }

        private bool CanSpawnParticle => CGC.time - _lastTimeHitParticleSpawned > HIT_PARTICLE_IN_POINT_COOLDOWN;

        internal ModelInfoHitPoint(Transform point) {
            this.point = point;
            _lastCachedPosition = point.position;
            // Starting at -1 lets the first hit spawn a particle as soon as game time is past
            // -0.9.
            _lastTimeHitParticleSpawned = -1;
        }

        private Vector3 _lastCachedPosition;

        public Vector3 Position {
            get {
                if (point != null) {
                    // Unity's null check is also true for a destroyed transform, so after
                    // destruction the last known position keeps being returned.
                    _lastCachedPosition = point.position;
                }

                return _lastCachedPosition;
            }
        }

        public void TrySpawnParticle(GameObject onHitParticle) {
            if (CanSpawnParticle) {
                // The particle is spawned at the point's world position, attached to the point,
                // and despawned after ON_HIT_PARTICLES_DESPAWN_TIME.
                PoolManager.SpawnAndDespawnAfterWithGlobalPosition(onHitParticle, Position, point, ON_HIT_PARTICLES_DESPAWN_TIME);
                _lastTimeHitParticleSpawned = CGC.time;
            }
        }
    }
}
