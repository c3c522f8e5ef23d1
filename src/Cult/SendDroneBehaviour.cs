/*
 * Target for animation events. It spawns the smash-hit hand charging effect under the model's
 * converting hand and returns it to the pool after three seconds. The effect prefab is read from
 * the PrefabsManager on first use and cached.
 */
using UnityEngine;

namespace Cult
{
    public class SendDroneBehaviour : MonoBehaviour
    {
        private const float TIME_TO_DESPAWN = 3f;
        private PersonObject _personObject;
        protected virtual GameObject HandChargingVfx
        {
            get
            {
                if (_handChargingVfx == null)
                {
                    _handChargingVfx = GameFlowController.i.PrefabsManager.Particles.skillsParticles.smashHitParticles.handCharging;
                }
                return _handChargingVfx;
            }
        }

        private GameObject _handChargingVfx;
        private ModelInfo _modelInfo;
        private Transform _leftHand;

        private void Awake()
        {
            _modelInfo = GetComponent<ModelInfo>();
            // The hand is cached once in Awake, which needs a ModelInfo on the same object.
            _leftHand = _modelInfo.convertingHand;
        }

        public void ChargingVfxInHand()
        {
            CGC.i.poolManager.SpawnAndDespawnAfter(HandChargingVfx, _leftHand, TIME_TO_DESPAWN);
        }

        public void SendInsanityDrone()
        {

        }
    }
}
