/*
 * Scales the indicator uniformly to the activation distance divided by the parent's world X scale
 * and ignores size; for example, distance 10 with parent scale 2 gives 5.
 */
using UnityEngine;

namespace Cult
{
    public class SkillInvisibleRangeIndicator : SkillRangeIndicator
    {
        internal override float SetIndicatorSize(float activationDistance, float size)
        {
            var heightFixOffset = (1f / transform.parent.lossyScale.x) * activationDistance;	
            transform.localScale = heightFixOffset * Vector3.one;
            return heightFixOffset;
        }
    }
}
