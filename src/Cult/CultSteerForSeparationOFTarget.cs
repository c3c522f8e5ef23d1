/*
 * Separation behavior that runs the inherited separation only for delayFromBeingStopedForTarget
 * seconds (0.3 by default) after CultSteerForTarget's isStopedForTargetTime, and otherwise leaves
 * the output untouched.
 */
using UnityEngine;
using Apex.AI.Components;
using Apex.WorldGeometry;
using Apex.Services;
using Apex.Messages;
using Apex.Steering.Components;
using Apex.Steering;
using Apex.Units;
using Apex;


namespace Cult
{
    [AddComponentMenu("Apex/Unit/Navigation/Steering/Cult Steer For Separation Of Target", 1052)]
    [ApexComponent("Steering")]
	public class CultSteerForSeparationOfTarget : CultSteerForSeparation 
	{
        CultSteerForTarget steerForTarget;

        bool rooted;

        public float delayFromBeingStopedForTarget = .3f;
        void Awake()
        {
            base.Awake();
            steerForTarget = this.GetComponent<CultSteerForTarget>();
        }
        public override void GetDesiredSteering(SteeringInput input, SteeringOutput output)
        {
            // Example: if the unit stopped at 10.0, separation runs at 10.2 but not at 10.4.
            if (CGC.time - steerForTarget.isStopedForTargetTime < delayFromBeingStopedForTarget)
            {
                base.GetDesiredSteering(input, output);
            }

        }
    }
   
}
