/*
 * Drives a drone smash hit. SetTarget stores the target. ChargingVFXInHand spawns a pooled effect
 * on the converting hand for three seconds. SendDrone asks the ProphetDrones under the owner's
 * model to fly a random drone to the target's position. On arrival, OnDroneHit spawns an explosion
 * at the target for ten seconds and shows damage with the owner as source. Awake caches the hand,
 * so these calls depend on Awake having run.
 */
using UnityEngine;

namespace Cult
{
	public class DroneSmashHitBehaviour : MonoBehaviour
	{
		private const float EXPLOSION_PARTICLE_DESPAWN_TIME = 10;
		private const float TIME_TO_DESPAWN = 3;
		private PersonObject _personObject;
		private PersonObject _targetPersonObject;
		private GameObject _handChargingVfx;
		private ModelInfo _modelInfo;
		private Transform _leftHand;

		protected virtual GameObject HandChargingVFX
		{
			get
			{
				// The prefab lookup repeats only while the cached value is still null.
				if (_handChargingVfx == null)
				{
					_handChargingVfx = GameFlowController.i.PrefabsManager.Particles.skillsParticles.smashHitParticles.handCharging;
				}
				return _handChargingVfx;
			}
		}

	  	private void Awake()
		{
			_modelInfo = GetComponent<ModelInfo>();
			_leftHand = _modelInfo.convertingHand;
		}

		public void SetTarget(PersonObject target)
		{
			_targetPersonObject = target;
		}

		public void ChargingVFXInHand()
		{
			CGC.i.poolManager.SpawnAndDespawnAfter(HandChargingVFX, _leftHand, TIME_TO_DESPAWN);
		}

		public void SendDrone()
		{
			if (_personObject == null)
			{
				_personObject = GetComponentInParent<PersonObject>();
			}

			// The owner is resolved before the target check, so OnDroneHit can pass it as the
			// damage source. Without a target, no drone is sent.
			if (_targetPersonObject != null)
			{
				ProphetDrones personDrones = _personObject.model.GetComponentInChildren<ProphetDrones>();
				personDrones.SendRandomDroneToPoint(_targetPersonObject.Position, OnDroneHit);
			}
		}

		private void OnDroneHit()
		{
			// The target is read again at hit time, so a SetTarget made during the flight decides
			// where the explosion goes and who is damaged.
			if(_targetPersonObject != null)
			{
				SpawnExplosionParticle();
				_targetPersonObject.DamageVisualisation(_personObject);
			}
		}

		private void SpawnExplosionParticle ()
		{
			GameObject particlesToSpawn = GameFlowController.i.PrefabsManager.Particles.skillsParticles.smashHitParticles.DroneSmashHitExplosion;
			CGC.i.poolManager.SpawnAndDespawnAfter(particlesToSpawn, _targetPersonObject.Position, EXPLOSION_PARTICLE_DESPAWN_TIME);
		}
	}
}
