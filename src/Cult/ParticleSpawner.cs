/*
 * On entering an animator state, spawns a person's connecting particle effect at the
 * ParticleSpawnPlaceholder markers under the animator and stores it in the PersonObject's
 * connectingParticle field. While that field holds an object, later entries spawn nothing. Each
 * spawned copy homes on the person's current target when one is set.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Cult
{
    public class ParticleSpawner : StateMachineBehaviour
    {
        /// <summary>
        /// Prefab copied for each spawn point; left null, the state spawns nothing.
        /// </summary>
        public GameObject ParticlePrefab;
        private List<ParticleSpawnPlaceholder> particleSpawnPlaces;
        private GameObject particle;
        public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            particleSpawnPlaces = animator.gameObject.GetComponentsInChildren<ParticleSpawnPlaceholder>().ToList();
            PersonObject pObj = animator.GetComponentInParent<PersonObject>();
            // Keeps one connecting effect per person: whatever is stored here, whether a single
            // particle or a group parent, blocks a new spawn.
            if (pObj.connectingParticle == null)
            {
                if (ParticlePrefab != null)
                {
                    // With no placeholders the effect starts at the person's own position.
                    if(particleSpawnPlaces.Count == 0)
                    {
                        particle = Instantiate(ParticlePrefab, pObj.transform.position, pObj.transform.rotation);
                        particle.transform.SetParent(pObj.transform);
                        if (pObj.Target != null)
                        {
                            particle.GetComponent<particleHoming>().target = pObj.Target.transform;
                        }
                        pObj.connectingParticle = particle;
                    }
                    else if(particleSpawnPlaces.Count == 1)
                    {
                        // With one placeholder the effect starts at that marker but still takes
                        // the person's rotation.
                        particle = Instantiate(ParticlePrefab, particleSpawnPlaces[0].transform.position, pObj.transform.rotation);
                        particle.transform.SetParent(pObj.transform);
                        if (pObj.Target != null)
                        {
                            particle.GetComponent<particleHoming>().target = pObj.Target.transform;
                        }
                        pObj.connectingParticle = particle;
                    }
                    else
                    {
                        // Several placeholders, for example three, give three copies grouped under
                        // a new empty object; the group, not any single particle, is stored on the
                        // person, so removing it removes every copy.
                        GameObject parentObj = new GameObject();
                        foreach (ParticleSpawnPlaceholder spot in particleSpawnPlaces)
                        {
                            particle = Instantiate(ParticlePrefab, spot.transform.position, pObj.transform.rotation);
                            particle.transform.SetParent(parentObj.transform);
                            if (pObj.Target != null)
                            {
                                particle.GetComponent<particleHoming>().target = pObj.Target.transform;
                            }
                        }
                        parentObj.transform.SetParent(pObj.transform);
                        pObj.connectingParticle = parentObj;
                    }
                }
            }
        }
        
    }
}
