/*
 * Serializable bundle of a color with glow and emission amounts, plus a field-by-field comparison.
 */
using System;
using UnityEngine;

namespace Cult
{
    [Serializable]
    public class ColorInfo
    {
        public Color color;
        public float glow;
        public float emission;

        public ColorInfo() { }

        public ColorInfo(Color color, float glow, float emission)
        {
            this.color = color;
            this.glow = glow;
            this.emission = emission;
        }

        public bool Compare(ColorInfo second)
        {
            // Glow and emission are compared exactly, so 0.5 and 0.5000001 count as different; a
            // null argument throws NullReferenceException.
            if (this.color == second.color &&
                this.glow == second.glow &&
                this.emission == second.emission)
            {
                return true;
            }
            return false;
        }
    }
}
