/*
 * A serializable color and intensity pair, black at intensity 1 by default; Compare requires both
 * values to match.
 */
using UnityEngine;

namespace Cult
{
    [System.Serializable]
    public class LightInfo
    {
        public Color color = Color.black;
        public float intensity = 1.0f;

        public bool Compare(LightInfo second)
        {
            if (color == second.color && intensity == second.intensity)
            {
                return true;
            }
            return false;
        }
    }
}
