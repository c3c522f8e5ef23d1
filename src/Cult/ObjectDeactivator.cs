/*
 * Turns its own GameObject off once timeToDeactivate seconds of CGC.time have passed since it was
 * last enabled.
 */
using Sirenix.OdinInspector;
using UnityEngine;
namespace Cult{
    public class ObjectDeactivator : MonoBehaviour
    {
        public float timeToDeactivate;
        private float timeWhenActivated;


        private void OnEnable()
        {
            // Reset on each enable, so a reused object gets its full time again.
            timeWhenActivated = CGC.time;

        }

        void Update()
        {
            if(CGC.time - timeWhenActivated >= timeToDeactivate)
            {
                gameObject.SetActive(false);
            }
        }
    }
}
