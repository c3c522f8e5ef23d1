/*
 * A pooled, networked projectile that moves each frame toward an aim point on its target. The aim
 * point is either the model hit point closest to the shooter, or, when the target has a
 * shieldOfGod, a point on the shield on the shooter's side. The last aim point is cached, so the
 * projectile keeps flying if the target or shooter disappears. On arrival it shows hit feedback
 * and returns to the pool after a delay; when the pool disables it, hit particles spawn if the
 * target still lives. Initialization must run before Update, and subclasses provide the particle
 * prefabs.
 */
using UnityEngine;

namespace Cult
{
    public abstract class Projectile : Photon.PunBehaviour
    {
        private const float HIT_PARTICLE_DESPAWN_TIME = 2f;
        public Vector3 ordinaryOffset = new Vector3(0f, 3.5f, 0f);
        public Vector3 flyingOffset = new Vector3(0f, 10f, 0f);
        public float speed = 120f;
        [SerializeField] protected float _despawnAfterHitDelay = 2;
        protected OnMapObject _target;
        protected PersonObject _shooter;
        protected IAtackable _damageSource;
        private ModelInfoHitPoint _targetModelPoint;
        private OnHitParticles _onHitParticles;
        private TrailRenderer _trailRenderer;
        /// <summary>
        /// Compared with a squared distance, so the projectile arrives within about 0.55 units.
        /// </summary>
        private float _thresholdBeforeDestination = 0.3f;
        private bool _reachedDestination;
        /// <summary>
        /// Squared distance from the previous frame, used to detect passing the aim point.
        /// </summary>
        private float lastSqrDistance = float.MaxValue;
        private bool _isBlocked;
        private float _targetShieldSize;
        private float newSqrDistance;
        private Vector3 _lastCachedPosition;

        /// <summary>
        /// While shielded, the point is recomputed only while the target and shooter both exist.
        /// The Equals(null) checks also catch destroyed Unity objects. Otherwise the cached point
        /// is returned.
        /// </summary>
        private Vector3 TargetPosition
        {
            get
            {
                if (_isBlocked)
                {
                    if (_target != null && !_target.Equals(null) && _shooter != null && !_shooter.Equals(null))
                        _lastCachedPosition = TargetWithShieldPosition + ShieldNormal * TargetShieldSize;

                    return _lastCachedPosition;
                }

                if (_targetModelPoint != null)
                    _lastCachedPosition = _targetModelPoint.Position;

                return _lastCachedPosition;
            }
        }

        private TrailRenderer TrailRenderer
        {
            get
            {
                if (_trailRenderer == null)
                {
                    _trailRenderer = GetComponent<TrailRenderer>();
                }

                return _trailRenderer;
            }
        }

        protected OnHitParticles OnHitParticles
        {
            get
            {
                if (_onHitParticles == null)
                {
                    _onHitParticles = GameFlowController.i.PrefabsManager.Particles.onHitParticles;
                }

                return _onHitParticles;
            }
        }

        private float TargetShieldSize
        {
            get => _targetShieldSize;
            set => _targetShieldSize = value;
        }

        /// <summary>
        /// The shield centre is raised above the target's origin by the shield size.
        /// </summary>
        private Vector3 TargetWithShieldPosition =>
            _target.transform.position + TargetShieldSize * Vector3.up;

        private Vector3 ShieldNormal =>
            (_shooter.transform.position - TargetWithShieldPosition).normalized;

        protected abstract GameObject NormalHitParticle { get; }
        protected abstract GameObject RoboticHitParticle { get; }

        internal void Initialization(PersonObject myPerson, OnMapObject target, Color? color,
            IAtackable damageSource)
        {
            _damageSource = damageSource;
            Initialization(myPerson, target, color);
        }
        internal void Initialization(PersonObject myPerson, OnMapObject target, Color? color)
        {
            _shooter = myPerson;
            _target = target;
            // The mode is fixed here. A shield added or removed later does not switch the
            // projectile between shield and model aiming.
            _isBlocked = _target.shieldOfGod != null;
            if (_isBlocked)
            {
                TargetShieldSize = _target.shieldOfGod.transform.lossyScale.x;
            }
            else
            {
                // The hit point is picked once, as the one closest to the shooter's centre at
                // launch.
                _targetModelPoint = _target.GetClosestHitPoint(_shooter.CenterOfObject);
                _lastCachedPosition = _targetModelPoint.Position;
            }

            if (color.HasValue)
                SetColor(color.Value);

            transform.LookAt(TargetPosition);
        }

        private void OnEnable()
        {
            // Pooled instances are reused, so the arrival flag is reset and the trail is cleared
            // to avoid a streak from the previous position.
            _reachedDestination = false;
            if (TrailRenderer != null)
                TrailRenderer.Clear();
        }

        private void SetColor(Color color)
        {
            if (TrailRenderer != null)
                TrailRenderer.material.SetColor("_Color", color);
        }

        private void Update()
        {
            if (!_reachedDestination && !GameFlowController.duringGameExit)
            {
                newSqrDistance = (transform.position - TargetPosition).sqrMagnitude;
                // The projectile arrives within the threshold, or within 2 units (squared 4) once
                // the distance starts growing, which means it passed a moving point. At speed 120
                // and 60 fps a step is 2 units.
                _reachedDestination = newSqrDistance < _thresholdBeforeDestination ||
                                      newSqrDistance < 4 && newSqrDistance > lastSqrDistance;
                lastSqrDistance = newSqrDistance;

                if (_reachedDestination)
                    ReachedDestination();
                else
                    transform.position = Vector3.MoveTowards(transform.position, TargetPosition, speed * Time.deltaTime);
                
                transform.LookAt(TargetPosition);
            }
        }

        protected virtual void ReachedDestination()
        {
            // Damage feedback is shown only for unshielded, live targets.
            if (!_isBlocked && _shooter != null && IsTargetValid)
                _target.DamageVisualisation(_shooter);

            // Despawning after a delay leads to OnDisable, which triggers Explode.
            CGC.i.poolManager.Despawn(this, _despawnAfterHitDelay);
        }

        private void OnDisable()
        {
            // A dead or destroyed target gets no hit particles.
            if (IsTargetValid)
                Explode();
        }

        private bool IsTargetValid => _target != null && !_target.Equals(null) && !_target.IsDead();

        private void Explode()
        {
            if (_isBlocked)
            {
                // The particle is spawned under the target's transform and despawns after
                // HIT_PARTICLE_DESPAWN_TIME.
                var collisionParticle
                    = CGC.i.poolManager.SpawnAndDespawnAfter(OnHitParticles.shieldOfGodHit,
                        _target.transform, HIT_PARTICLE_DESPAWN_TIME);
                collisionParticle.transform.position = TargetPosition;

                // Division binds first: with shield size 4 and target scale 2 the scale is 4.5.
                var scale = TargetShieldSize + 1 / _target.transform.lossyScale.x;
                collisionParticle.transform.localScale = Vector3.one * scale;
                // Points the particle outward, away from the shield centre through the hit point.
                collisionParticle.transform.LookAt(TargetPosition + (TargetPosition - TargetWithShieldPosition).normalized);
            }
            else
            {
                _target.VisualizeOnHitParticle(TargetPosition, NormalHitParticle, RoboticHitParticle);
            }
        }
    }
}
