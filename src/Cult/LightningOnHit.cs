/*
 * Turns the assigned particle object on when EnableParticle is called; nothing here turns it off.
 */
using UnityEngine;
namespace Cult{
    public class LightningOnHit : MonoBehaviour
    {
        public GameObject particleToEnable;

        public void EnableParticle() {
            particleToEnable.gameObject.SetActive(true);
        }
    }
}
