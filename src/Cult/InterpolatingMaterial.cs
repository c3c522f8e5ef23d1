/*
 * Wraps a material through RememberingMaterial so that its emission color can be blended from the
 * remembered default color toward a target color.
 */
using UnityEngine;

namespace Cult
{
    public class InterpolatingMaterial : RememberingMaterial
    {
        public InterpolatingMaterial(Material material) : base(material)
        {
        }

        protected override string ColorPropertyName => "_EmissionColor";

        internal void Interpolate(Color color, float time)
        {
            // Color.Lerp clamps time to 0..1. A time of 0 gives the default color, 1 gives the
            // target, and 0.5 gives their midpoint.
            CurrentColor = Color.Lerp(_defaultColor, color, time);
        }

        public bool Equals(Material other)
        {
            return _material.Equals(other);
        }
    }
}
