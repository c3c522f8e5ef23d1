/*
 * Shows or hides prophet drones by toggling each drone's first child Renderer and the GameObject
 * of its first child ParticleSystem, and sends a randomly chosen idle drone to attack a point.
 */
using System.Collections.Generic;
using System;
using UnityEngine;

namespace Cult
{
    public class ProphetDrones : MonoBehaviour
    {
        public List<iTweenPath> dronesPaths;
        public List<GameObject> drones;


        internal void ShowNewDrones()
        {
            for (int i = 0; i < drones.Count; i++)
            {
                // Each drone needs a child Renderer; the particle object is optional.
                drones[i].GetComponentInChildren<Renderer>().enabled = true;
                if(drones[i].GetComponentInChildren<ParticleSystem>())
                    drones[i].GetComponentInChildren<ParticleSystem>().gameObject.SetActive(true);
            }
                
        }

        internal void KillDrones()
        {
            for (int i = 0; i < drones.Count; i++)
            {

                drones[i].GetComponentInChildren<Renderer>().enabled = false;
                if(drones[i].GetComponentInChildren<ParticleSystem>())
                    drones[i].GetComponentInChildren<ParticleSystem>().gameObject.SetActive(false);
            }
                
        }

        /// <summary>
        /// Chooses uniformly among drones whose FollowPath is not attacking; with three free drones
        /// the index is 0 to 2. With none free the list is empty and indexing it throws.
        /// </summary>
        public void SendRandomDroneToPoint(Vector3 targetPosition, Action onDroneHit)
        {
            List<GameObject> availableDrones = GetAvailableDrones();
            int randomIndex = UnityEngine.Random.Range(0, availableDrones.Count);
            availableDrones[randomIndex].GetComponent<FollowPath>().AttackTarget(targetPosition, onDroneHit);
        }

        private List<GameObject> GetAvailableDrones()
        {
            // Each drone must carry a FollowPath component.
            return drones.FindAll(x => x.GetComponent<FollowPath>().attacking == false);
        }
    }
}
