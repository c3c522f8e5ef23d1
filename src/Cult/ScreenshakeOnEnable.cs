/*
 * Asks CGC.i.screenshake to play a shake on the first render callback after the component is
 * enabled, at most once per enable. _time grows by one frame's deltaTime at each enable and is
 * never reset here. The shake is only requested while _time is below 1.
 */
using UnityEngine;

namespace Cult
{
    public class ScreenshakeOnEnable : MonoBehaviour
    {
        // fix of bug, when screenshake is not playing correctly
        bool _triedPlayScreenshake;
        float _time;

        void OnEnable()
        {
            _triedPlayScreenshake = false;
            _time += Time.deltaTime;
        }

        void OnWillRenderObject()
        {
            if (!_triedPlayScreenshake && _time < 1)
            {
                _triedPlayScreenshake = true;
                CGC.i.screenshake.TryToPlayShake();
            }
        }
    }
}
