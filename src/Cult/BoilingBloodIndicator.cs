/*
 * Skill indicator with its own static activation counter whose size ignores the activation
 * distance.
 */
using UnityEngine;

namespace Cult
{
    public class BoilingBloodIndicator : SingleInstanceIndicator
    {
        private static int _count;
        private const float BOliNG_BLOOD_PROJECTOR_SIZE = 1.83f;

        protected override int Count
        {
            get { return _count; }
            set { _count = value; }
        }

        internal override float SetIndicatorSize(float activationDistance, float size)
        {
            // Resets scale, widens the sphere collider to the highlight radius, then gives the
            // projector the fixed 1.83 size and returns that same size to the caller.
            transform.localScale = Vector3.one;
            Collider.radius = HIGHLIGHT_TARGETS_COLLIDER_RADIUS;
            var projectorSize = BOliNG_BLOOD_PROJECTOR_SIZE;
            SetOrthographicSize(projectorSize);
            return projectorSize;
        }
    }
}
