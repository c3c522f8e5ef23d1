/*
 * Animates a pooled floating label: while enabled, it steps up and fades out on a fixed interval.
 * Its visibility is decided once at enable from the UI controller.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

namespace Cult
{
    public class FloatingText : MonoBehaviour
    {
        [SerializeField]
        private float _updateInterval;
        [SerializeField]
        private float _fadeTime = 1.0f;
        [SerializeField]
        private Text _text;

        Coroutine _updateCoroutine;

        void OnEnable()
        {
            _updateCoroutine = StartCoroutine(UpdateMe());
            _text.enabled = CGC.i.uiController.ActiveUi();
        }

        void OnDisable()
        {
            if (_updateCoroutine != null)
            {
                StopCoroutine(_updateCoroutine);
            }
        }

        /// <summary>
        /// Every _updateInterval it moves up by the manager's flyingSpeed and restarts a fade to
        /// zero alpha over _fadeTime from the current alpha.
        /// </summary>
        IEnumerator UpdateMe()
        {
            while(true)
            {
                yield return new WaitForSeconds(_updateInterval);
                transform.position += new Vector3(0, CGC.i.FloatingTextManager.flyingSpeed, 0);
                _text.CrossFadeAlpha(0, _fadeTime, false);
            }
        }
    }
}
