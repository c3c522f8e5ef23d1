/*
 * Activate shows every object in objectList and restarts a coroutine that polls the animator bool
 * named parameterName every 0.01 s. Once that bool reads false, the same objects are hidden again.
 * Stopping the previous coroutine first keeps one poller alive across repeated calls.
 */
using System.Collections;
using UnityEngine;

namespace Cult
{

    public class ActivatorAnimationEvent : MonoBehaviour
    {
        public GameObject[] objectList;
        public string parameterName;

        private Animator animator;
        private Coroutine CheckIfStateExited;

        private IEnumerator StateExitChecker()
        {
            animator = GetComponent<Animator>();

            while (animator.GetBool(parameterName))
            {
                yield return new WaitForSeconds(0.01f);
            }

            Deactivate();
        }

        public void Activate()
        {
            foreach (GameObject element in objectList)
            {
                element.SetActive(true);
            }

            if (CheckIfStateExited != null)
            {
                StopCoroutine(CheckIfStateExited);
            }

            // If the bool is already false, Deactivate runs inside this Activate call, because the
            // coroutine's first check happens synchronously before its first yield.
            CheckIfStateExited = StartCoroutine(StateExitChecker());
        }

        private void Deactivate()
        {
            foreach (GameObject element in objectList)
            {
                element.SetActive(false);
            }
        }
    }
}
