/*
 * Configures a cone-shaped smash hit by angle and radius, reporting the radius as its range stat.
 */
using Sirenix.OdinInspector;
using System;
using UnityEngine;

namespace Cult
{
    [Serializable]
    public class AreaSmashHitActionDescriptor : ActionDescriptor
    {
        [Space(4), Header("Smash hit parameters")]
        public float coneAngle = 0;
        public float coneRadius = 0;

        internal override StatData RangeData => new StatData(coneRadius);
    }
}
