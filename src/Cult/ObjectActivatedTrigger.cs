/*
 * Activates when objectToActivate is active in the hierarchy, or when it is inactive if
 * invertLogic is set. activeInHierarchy is false under a disabled parent, so such an object counts
 * as inactive. A null reference never activates.
 */
using Sirenix.OdinInspector;
using UnityEngine;

namespace Cult
{
    public class ObjectActivatedTrigger : Trigger
    {
        [Required]
        public GameObject objectToActivate;

        public bool invertLogic;

        public override void activationCheck()
        {
            if (objectToActivate != null)
            {
                if (invertLogic)
                {
                    if (!objectToActivate.gameObject.activeInHierarchy)
                    {
                        activate();
                    }
                }
                else
                {
                    if (objectToActivate.gameObject.activeInHierarchy)
                    {
                        activate();
                    }
                }
            }
        }
    }
}
