using UnityEngine;

namespace Cult
{
    public class MercyIndicator : SingleInstanceIndicator
    {
        private static int _count;
        private const float MERCY_PROJECTOR_SIZE = 1.83f;

        protected override int Count
        {
            get { return _count; }
            set { _count = value; }
        }

        internal override float SetIndicatorSize(float activationDistance, float size)
        {
            transform.localScale = Vector3.one;
            Collider.radius = HIGHLIGHT_TARGETS_COLLIDER_RADIUS;
            var projectorSize = MERCY_PROJECTOR_SIZE;
            SetOrthographicSize(projectorSize);
            return projectorSize;
        }
    }
}
