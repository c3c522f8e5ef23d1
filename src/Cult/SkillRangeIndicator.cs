/*
 * Range indicator sized by activation distance rather than skill size. Its empty
 * SetPositionAndRotation leaves it where it is placed, and it keeps its own static instance count.
 */
using UnityEngine;

namespace Cult
{
    public class SkillRangeIndicator : SingleInstanceIndicator
    {
        private static int _count = 0;

        protected override int Count { get => _count; set => _count = value; }

        internal override void SetPositionAndRotation()
        {
        }

        internal override float SetIndicatorSize(float activationDistance, float size)
        {
            transform.localScale = 1 / transform.parent.lossyScale.x * activationDistance * Vector3.one;
            // With an activation distance of 5, the projector size is 6.55.
            var projectorSize = activationDistance * 1.31f;

            SetOrthographicSize(projectorSize);
            return projectorSize;
        }
    }
}
