/*
 * Enables every listed stealther's game object at once. After timeToDeactivateStealthMode seconds,
 * it forces each one that is a PersonObject to be visible. The coroutine reads the list again
 * after the wait, so changes made in between affect only the second step.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Cult
{
    public class ShowStealthersJob : Job
    {
        public List<OnMapObject> stealthers;
        public float timeToDeactivateStealthMode = 2;

        public override void activate()
        {
            base.activate();

            foreach (var stealther in stealthers)
            {
                if (stealther != null)
                {
                    stealther.gameObject.SetActive(true);
                }
            }

            StartCoroutine(DeactivateStealthMode());
        }

        private IEnumerator DeactivateStealthMode()
        {
            yield return new WaitForSeconds(timeToDeactivateStealthMode);

            foreach (var stealther in stealthers)
            {
                if (stealther != null && stealther is PersonObject)
                {
                    (stealther as PersonObject).ForceStealtherToBeVisible();
                }
            }
        }
    }
}
