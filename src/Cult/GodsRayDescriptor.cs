/*
 * Action descriptor whose range stat is the ray distance, with no modifier applied.
 */
using System;


namespace Cult
{
    [Serializable]
    public class GodsRayDescriptor : ActionDescriptor
    {
        public float raySize;
        public float rayDistance;

        internal override StatData RangeData => new StatData(rayDistance, StatData.EModifier.None);
    }
}
