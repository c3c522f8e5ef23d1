/*
 * Spawns a pooled effect on the model's converting hand and despawns it after three seconds. Start
 * caches both the hand and the effect prefab, so PrepareBoilingBloodInHand depends on Start having
 * run.
 */
using UnityEngine;

namespace Cult
{
	public class BoilingBloodBehaviour : MonoBehaviour
	{
	  	private const float TIME_TO_DESPAWN = 3;

		private GameObject _handChargingVfx;
		private Transform _leftHand;
		private ModelInfo _modelInfo;

		private void Start ()
		{
			_modelInfo = GetComponent<ModelInfo>();
			_leftHand = _modelInfo.convertingHand;
			_handChargingVfx = GameFlowController.i.PrefabsManager.Particles.skillsParticles.boilingBloodParticles.boilingBloodInProphetHand;
		}

		private void PrepareBoilingBloodInHand ()
		{
			CGC.i.poolManager.SpawnAndDespawnAfter(_handChargingVfx, _leftHand, TIME_TO_DESPAWN);
		}

		private void BoilBlood()
		{

		}

	}
}
