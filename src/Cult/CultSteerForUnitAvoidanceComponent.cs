using UnityEngine;
using Apex;
using Apex.Steering;
using Apex.Steering.Components;

namespace Cult
{
    /// <summary>
    /// Unit avoidance whose output is smoothed the way CultDefaultMover smooths velocity: each frame
    /// compensatedAvoidVector keeps 4/5 of itself and takes 1/5 of the new avoidance. It steers only
    /// while a unit is in the way; otherwise the vector fades and lower-priority steering decides.
    /// CultSteerForTarget zeroes it when the unit stops at its target.
    /// </summary>
    [ApexComponent("Steering")]
    [AddComponentMenu("Apex/Unit/Navigation/Steering/Cult Steer For Unit Avoidance", 1050)]
    public class CultSteerForUnitAvoidanceComponent : SteerForUnitAvoidanceComponent
    {
        private const int AvoidCompensationModifier = 4;

        public Vector3 compensatedAvoidVector;

        public override void GetDesiredSteering(SteeringInput input, SteeringOutput output)
        {
            base.GetDesiredSteering(input, output);
            Vector3 avoid = output.desiredAcceleration;
            compensatedAvoidVector = (AvoidCompensationModifier * compensatedAvoidVector + avoid) / (AvoidCompensationModifier + 1);
            if (avoid.sqrMagnitude > 0f)
            {
                output.desiredAcceleration = compensatedAvoidVector;
            }
        }
    }
}
