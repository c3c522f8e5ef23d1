/*
 * Holds a distance-to-damage curve, by default easing from 1 down to 0, and reports the action
 * power as strength.
 */
using UnityEngine;

namespace Cult
{
    [System.Serializable]
    public class BoilingBloodActionDescriptor : ActionDescriptor
    {
        public AnimationCurve damageDistanceSpread = AnimationCurve.EaseInOut(0f, 1f, 1f, 0f);

        internal override StatisticsData StatisticsData => new StatisticsData() { Strength = new StatData(powerOfAction) };

    }
}
