// Plain stand-in for the Kino AnalogGlitch camera effect: keeps when a glitch was asked for; nothing is drawn.
using UnityEngine;

namespace Kino
{
    public class AnalogGlitch : MonoBehaviour
    {
        public float lastGlitchTime = -1f;

        public void ActivateGlitch()
        {
            lastGlitchTime = Time.time;
        }
    }
}
