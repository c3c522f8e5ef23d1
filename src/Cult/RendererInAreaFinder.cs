/*
 * Collects renderers on colliders inside a sphere around this object, once the level reports it is
 * initialized. It sets finished when the list is ready; until then the list is null.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Cult
{
    public class RendererInAreaFinder : MonoBehaviour
    {
        /// <summary>
        /// Returned renderers in area
        /// </summary>
        internal List<Renderer> renderers;

        /// <summary>
        /// is all set?
        /// </summary>
        internal bool finished;

        /// <summary>
        /// How far from alignTo point renderers can be
        /// </summary>
        public float range = 20;

        private IEnumerator Start()
        {
            // Polls every 2 seconds until the level is initialized.
            while (!CGC.i.NetworkSceneLauncher.LevelInitialized)
                yield return new WaitForSeconds(2);

            renderers = new List<Renderer>();
            // The sphere of radius range is swept upward for range units, so hits reach up to
            // about twice range above the center.
            var hits = Physics.SphereCastAll(this.transform.position, range, Vector3.up, range);
            foreach (var hit in hits)
            {
                // Only renderers on the collider's own GameObject are collected; renderers on
                // children are not.
                if (hit.collider.GetComponent<Renderer>() != null)
                {
                    renderers.Add(hit.collider.GetComponent<Renderer>());
                }
            }

            // Readers should wait for this flag before using renderers.
            finished = true;
        }


        private void OnDrawGizmosSelected()
        {
            Gizmos.color = Color.yellow;
            Gizmos.DrawWireSphere(this.transform.position, range);
        }
    }
}
