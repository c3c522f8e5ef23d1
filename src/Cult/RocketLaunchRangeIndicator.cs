/*
 * Range indicator with its own static counter that keeps whatever placement it has and scales with
 * the activation distance.
 */
using UnityEngine;

namespace Cult
{
    public class RocketLaunchRangeIndicator : SingleInstanceIndicator
    {
        private static int _count;

        protected override int Count
        {
            get { return _count; }
            set { _count = value; }
        }

        internal override void SetPositionAndRotation()
        {
        }

        internal override float SetIndicatorSize(float activationDistance, float size)
        {
            // Dividing by the parent's world x scale makes the world size match
            // activationDistance: parent scale 2 and distance 10 give local scale 5, and a
            // projector size of 13.1.
            transform.localScale = 1 / (transform.parent.lossyScale.x) * activationDistance * Vector3.one;
            var projectorSize = activationDistance * 1.31f;
            SetOrthographicSize(projectorSize);
            return projectorSize;
        }
    }
}
