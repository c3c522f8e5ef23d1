/*
 * Fires a bombardment's rockets as particles, one by one, and reports each particle's trigger hit
 * position to the rocket data's callback. After Emit, Update releases one particle every
 * timeBetweenRocketImpacts until rocketsNumber have been fired. The first trigger event schedules
 * the owning impact object to despawn 3 seconds later.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Cult
{
    public class RocketHitBehaviour : MonoBehaviour
    {
        [SerializeField] private RocketLaunchImpact _rocketLaunchImpact;
        [SerializeField] private ParticleSystem _particleLauncher;
        
        private List<ParticleSystem.Particle> _triggerEnterEvents = new List<ParticleSystem.Particle>();
        private RocketData _rocketData;

        private bool _shoot;
        private int _particlesShoot;
        private int _particlesHit;
        private float _particleEmitTime;
        bool isDespawning = false;
        private void Awake()
        {
            if(_particleLauncher == null)
            {
                _particleLauncher = GetComponent<ParticleSystem>();
            }
        }

        /// <summary>
        /// Resets counters and flags because the object is reused from a pool; it must run before
        /// Emit, which reads the rocket data.
        /// </summary>
        public void Initialize(RocketData rocketData)
        {
            isDespawning = false;
            _shoot = false;
            _particlesShoot = 0;
            _particlesHit = 0;

            _rocketData = rocketData;
        }

        internal void Emit()
        {
            _shoot = true;
            // The first rocket leaves one interval after Emit, not at once: with an interval of
            // 0.5 s and 4 rockets, they fire at about 0.5, 1, 1.5 and 2 s.
            _particleEmitTime = CGC.time + _rocketData.timeBetweenRocketImpacts;
        }

        private void Update()
        {
            if (_shoot && CGC.time > _particleEmitTime && _particlesShoot < _rocketData.rocketsNumber)
            {
                _particleLauncher.Emit(1);
                _particleEmitTime = CGC.time + _rocketData.timeBetweenRocketImpacts;
                _particlesShoot++;
            }
        }

        private void OnParticleTrigger()
        {
            int enter = _particleLauncher.GetTriggerParticles(ParticleSystemTriggerEventType.Enter, _triggerEnterEvents);
            
            for (int i = 0; i < enter; i++)
            {
                if (_rocketData.onRocketHit != null)
                {
                    _rocketData.onRocketHit.Invoke(_triggerEnterEvents[i].position);
                }
                else
                {
                    Debug.LogError($"No onRocketHit behaviour defined");
                }

                _particlesHit++;
            }
            
            // Writes the particle list back to the system, as Unity requires for trigger-particle
            // changes to apply.
            _particleLauncher.SetTriggerParticles(ParticleSystemTriggerEventType.Enter, _triggerEnterEvents);
            // Only the first trigger batch schedules the despawn; later hits within the 3 seconds
            // still reach the callback.
            if (!isDespawning)
            {
                isDespawning = true;
                CGC.i.poolManager.Despawn(_rocketLaunchImpact, 3f);
            }
        }

        private void OnDisable()
        {
            if (_particlesHit != _rocketData.rocketsNumber)
            {
                Debug.LogError($"particles hit/shoot/number {_particlesHit}/{_particlesShoot}/{_rocketData.rocketsNumber}");
            }

            _particleLauncher.Stop();
        }
    }
}
