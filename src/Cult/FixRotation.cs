/*
 * Holds the object at its starting rotation every frame, or turns it to face target when one is
 * set.
 */
using UnityEngine;

namespace Cult{
    public class FixRotation : MonoBehaviour
    {
        Quaternion rotation;
        public Transform target;
        void Awake() {
            rotation = transform.rotation;
        }

        /// <summary>
        /// LateUpdate runs after the frame's Update calls, so the reset also undoes rotation they
        /// applied.
        /// </summary>
        void LateUpdate() {
            transform.rotation = rotation;
            if(target != null) {
                transform.LookAt(target);
            }
        }
    }
}
