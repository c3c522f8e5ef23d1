/*
 * Collects the scene's animators that lie within range of this object, once the level reports it
 * is initialized. The list stays null until that scan runs, and it is not refreshed afterwards.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Cult
{
    public class AnimatorsInAreaFinder : MonoBehaviour
    {
        /// <summary>
        /// Returned animators in area
        /// </summary>
        internal List<Animator> animators;

        /// <summary>
        /// How far animators can be from alignPoint
        /// </summary>
        public float range = 20;

        private IEnumerator Start()
        {
            // Polls every 2 seconds, so the scan can start up to 2 seconds after initialization.
            while (!CGC.i.NetworkSceneLauncher.LevelInitialized)
                yield return new WaitForSeconds(2);

            animators = new List<Animator>();
            var allAnimators = Object.FindObjectsOfType<Animator>().ToList();
            foreach (var animator in allAnimators)
            {
                // Uses a strict squared comparison: with range 20 the limit is 400, so an animator
                // exactly 20 units away is excluded.
                if ((this.transform.position - animator.gameObject.transform.position).sqrMagnitude < range * range)
                {
                    animators.Add(animator);
                }
            }
        }

        private void OnDrawGizmosSelected()
        {
            Gizmos.color = Color.yellow;
            // Shows the search radius in the editor when this object is selected.
            Gizmos.DrawWireSphere(this.transform.position, range);
        }
    }
}
