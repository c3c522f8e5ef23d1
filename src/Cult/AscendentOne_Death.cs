/*
 * Spawns a series of explosion effects at marker objects, then hides and removes the model. The
 * public parameterless methods Explosion1 to Explosion4, ExplosionFinal and TurnOffModel are entry
 * points for other code or events, and each explosion goes through the same helper. That helper
 * parents every instance under a shared transform cached in Start and schedules its destruction
 * after ten seconds. ExplosionFinal also removes this object's parent after that same delay.
 */
using UnityEngine;

namespace Cult
{
    public class AscendentOne_Death : MonoBehaviour
    {
        /// <summary>
        /// Time in seconds before each spawned explosion is destroyed. ExplosionFinal uses the same
        /// delay before removing the parent object.
        /// </summary>
        private const float DESTROY_EXPLOSIONS_TIME = 10f;
        [SerializeField] private GameObject explosion1;
        [SerializeField] private GameObject explosion2;
        [SerializeField] private GameObject explosion3;
        [SerializeField] private GameObject explosion4;
        [SerializeField] private GameObject explosionFinal;

        [SerializeField] private GameObject explosion1Position;
        [SerializeField] private GameObject explosion2Position;
        [SerializeField] private GameObject explosion3Position;
        [SerializeField] private GameObject explosion4Position;
        [SerializeField] private GameObject explosionFinalPosition;

        private Transform _instantiateParent;
        private void Start()
        {
            // Cached once in Start. An explosion fired before Start has run gets a null parent and
            // is created at the scene root.
            _instantiateParent = CGC.i.parents.instantiateParent;

        }


        public void Explosion1()
        {
            InstantiateExplosion(explosion1, explosion1Position);
        }

        /// <summary>
        /// Only the marker's world position is used; its rotation is ignored and the instance
        /// spawns with identity rotation. Each instance removes itself ten seconds after it
        /// appears.
        /// </summary>
        private void InstantiateExplosion(GameObject explosionPrefab, GameObject explosionPosition)
        {
            var pos = explosionPosition.transform.position;
            var explosionInstance = Instantiate(explosionPrefab, pos, Quaternion.identity, _instantiateParent);
            Destroy(explosionInstance, DESTROY_EXPLOSIONS_TIME);
        }

        public void Explosion2()
        {
            InstantiateExplosion(explosion2, explosion2Position);
        }

        public void Explosion3()
        {
            InstantiateExplosion(explosion3, explosion3Position);
        }

        public void Explosion4()
        {
            InstantiateExplosion(explosion4, explosion4Position);
        }

        public void ExplosionFinal()
        {
            InstantiateExplosion(explosionFinal, explosionFinalPosition);

            // Removes the whole parent hierarchy, including this component, ten seconds after the
            // final explosion is spawned.
            Destroy(transform.parent.gameObject, DESTROY_EXPLOSIONS_TIME);
        }

        
        [SerializeField] private GameObject[] fakeshadows;

        /// <summary>
        /// Skinned meshes are only disabled, so they stay in the hierarchy until the parent is
        /// destroyed. The fake shadow objects, by contrast, are destroyed outright.
        /// </summary>
        public void TurnOffModel()
        {
            var renderers = GetComponentsInChildren<SkinnedMeshRenderer>();

            foreach (var renderer in renderers)
            {
                renderer.enabled = false;
            }

            foreach (var fakeshadow in fakeshadows)
            {
                Destroy(fakeshadow);
            }
        }
    }
}
