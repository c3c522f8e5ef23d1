/*
 * Ray-shaped indicator that keeps a world scale of one under its parent and turns to face the
 * cursor's hit point when positioned. Its size call returns a fixed projector size without
 * applying it, and it keeps its own static instance count.
 */
using UnityEngine;

namespace Cult
{
    public class SkillRayIndicator : SingleInstanceIndicator
    {
        private static int _count = 0;
        const float SKILL_RAY_INDICATOR_PROJECTOR_SIZE = 16.75f;

        protected override int Count { get => _count; set => _count = value; }

        new void Awake()
        {
            base.Awake();
            transform.localScale = 1 / transform.parent.lossyScale.x * Vector3.one;
        }

        internal override void SetPositionAndRotation()
        {
            transform.LookAt(Get3DMousePosition());
        }

        internal override float SetIndicatorSize(float activationDistance, float size)
        {
            return SKILL_RAY_INDICATOR_PROJECTOR_SIZE;
        }
    }
}
