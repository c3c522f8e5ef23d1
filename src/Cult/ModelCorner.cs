/*
 * Marker tied to an on-map object that unregisters itself from the marquee selection, when one
 * exists, as it is destroyed.
 */
using UnityEngine;

namespace Cult
{
    [RequireComponent(typeof(Transform))]
    public class ModelCorner : MonoBehaviour
    {
        [HideInInspector]
        public OnMapObject myObj = null;

        private void OnDestroy()
        {
            if (CGC.i.marqueeSelection != null)
            {
                CGC.i.marqueeSelection.RemoveModelCorner(this);
            }
        }
    }
}
