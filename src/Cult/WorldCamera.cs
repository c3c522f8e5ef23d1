/*
 * Deactivates its own object once the loading controller reports it is waiting for any key,
 * checking each frame while CGC and its loading controller exist.
 */
using UnityEngine;

namespace Cult {
    public class WorldCamera : MonoBehaviour {
        void Update() {
            if (CGC.i != null && CGC.i.loadingController != null && CGC.i.loadingController.waitForAnyKey) {
                gameObject.SetActive(false);
            }
        }
    }
}
