/*
 * Types a given message into a Text component in bursts timed in real seconds. SetMessage stores
 * the message, clears the text and restarts the typing coroutine. Disabling the object stops the
 * coroutine and leaves the text partly written. Awake must have run first, since SetMessage writes
 * to the cached Text.
 */
using System.Collections;

using UnityEngine;
using UnityEngine.UI;

namespace Cult
{
    public class TextOverTimeWriter : MonoBehaviour
    {
        [SerializeField] float _step = 0.01f;
        [SerializeField] float _delay = 0.1f;

        Text _text;
        string _message;

        float _currentFrameSkip;

        Coroutine _writeTextOverTimeCoroutine;

        bool _ready = false;

        private void Awake()
        {
            _text = GetComponent<Text>();
        }

        private void StartTypingCoroutine()
        {
            _writeTextOverTimeCoroutine = StartCoroutine(WriteTextOverTime());
        }

        private void OnDisable()
        {
            if (_writeTextOverTimeCoroutine != null) {
                StopCoroutine(_writeTextOverTimeCoroutine);
            }
        }

        IEnumerator WriteTextOverTime()
        {
            _text.text = "";

            // The frame budget starts at the last frame's length, and each letter spends _step of
            // it. When the budget runs out, the writer waits _step real seconds and refills it
            // with the newest frame time. Example: a 0.033 s frame and a 0.01 step give 4 letters
            // (0.023, 0.013, 0.003, −0.007) before the first wait.
            _currentFrameSkip = Time.unscaledDeltaTime;

            yield return new WaitForSecondsRealtime(_delay);

            for (int i = 0; i < _message.Length; i++) {
                _text.text += _message[i];

                _currentFrameSkip -= _step;

                if (_currentFrameSkip <= 0f) {
                    yield return new WaitForSecondsRealtime(_step);
                    _currentFrameSkip += Time.unscaledDeltaTime;
                }
            }
        }

        internal void SetMessage(string message)
        {
            _message = message;
            _text.text = "";
            if (_writeTextOverTimeCoroutine != null) {
                StopCoroutine(_writeTextOverTimeCoroutine);
            }
            StartTypingCoroutine();
        }
    }
}
