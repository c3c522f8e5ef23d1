/*
 * Pooled danger-zone object for a rocket bombardment. Initialize scales the area and its projector
 * and sets up the rocket rain. Once rocketImpactTime has passed, CustomUpdate tells the hit
 * behaviour to start emitting, once per Initialize.
 */
using EasyButtons;
using UnityEngine;

namespace Cult
{
    public class RocketLaunchImpact : OnMapObject
    {
        [SerializeField] private Projector _range;
        [SerializeField] private ParticleSystem _rocketRain;
        [SerializeField] private RocketHitBehaviour _rocketHitBehaviour;
        
        private bool _initialized;
        private float _timeToImpact;
        private Transform _transform;
        internal override bool IsDangerZone => true;

        internal void Initialize(RocketData rocketData)
        {
            if (_transform == null)
            {
                _transform = transform;
            }

            // Keeps the projector's size in proportion to the scale: size 5 at scale 2 gives 2.5,
            // so bombardmentSize 4 yields scale 4 and projector size 10.
            float rangeRadiusMultiplier = _range.orthographicSize / _transform.localScale.x;
            
            _transform.localScale = new Vector3(rocketData.bombardmentSize, 1f, rocketData.bombardmentSize);
            _range.orthographicSize = rocketData.bombardmentSize * rangeRadiusMultiplier;

            ParticleSystem.ShapeModule shape = _rocketRain.shape;
            // Spawn radius is the bombardment size minus a rocket's radius, never below 1: size 4
            // with radius 1 gives 3, and size 1.5 gives 1.
            shape.radius = Mathf.Max(rocketData.bombardmentSize - rocketData.rocketRadius, 1f);

            _rocketHitBehaviour.Initialize(rocketData);

            _timeToImpact = CGC.time + rocketData.rocketImpactTime;
            
            enabled = true;
            _initialized = true;
        }

        public override void CustomUpdate()
        {
            base.CustomUpdate();
            
            if (_initialized && CGC.time > _timeToImpact)
            {
                LaunchRocketImpactFromSky();
                _initialized = false;
            }
        }

        private void LaunchRocketImpactFromSky()
        {
            _rocketHitBehaviour.Emit();
        }

        public override void Earn(PersonObject pObj) { }
        public override void Pray(PersonObject pObj) { }
        public override bool IsDead() { return false; }
    }
}
