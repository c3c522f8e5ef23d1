/*
 * Plays a gods ray effect from two pooled prefabs cached in Start. A preparation effect appears at
 * godsRayPreparationPlace for three seconds. Then a ray appears at the parent PersonObject's
 * transform for five seconds, turned toward the point given to Initialize. If Initialize has not
 * been called, the ray faces the world origin.
 */
using UnityEngine;

namespace Cult
{
	public class GodsRayBehaviour : MonoBehaviour
	{
		public Transform godsRayPreparationPlace;

		private const float TIME_TO_DESPAWN = 3;
	    private GameObject _godsRayPreparation;
		private GameObject _godsRayVFX;
	    private ModelInfo _modelInfo;
		private Vector3 _targetPosition;

		private void Start ()
		{
			_godsRayPreparation = GameFlowController.i.PrefabsManager.Particles.skillsParticles.godsRayParticles.godsRayPreparation;
			_godsRayVFX = GameFlowController.i.PrefabsManager.Particles.skillsParticles.godsRayParticles.godsRay;
		}

		internal void Initialize(Vector3 targetPosition)
		{
			_targetPosition = targetPosition;
		}

	    private void PrepareGodsRayInStaff ()
		{
			CGC.i.poolManager.SpawnAndDespawnAfter(_godsRayPreparation, godsRayPreparationPlace, TIME_TO_DESPAWN);
	    }

		private void ShootGodsRay ()
		{
			GameObject spawnedGodsRay = CGC.i.poolManager.SpawnAndDespawnAfter(_godsRayVFX, GetComponentInParent<PersonObject>().transform, 5);
			spawnedGodsRay.transform.LookAt(_targetPosition);
		}
	}
}
