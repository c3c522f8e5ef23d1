/*
 * Steering behavior that pulls the unit toward MovementCommander.ServerPosition, and it registers
 * with the unit's SteerableUnitComponent while enabled. A zero ServerPosition counts as no
 * position set. Within 2 units (squared distance 4) no acceleration is written.
 */
using UnityEngine;
using Apex.AI.Components;
using Apex.PathFinding;
using Apex.WorldGeometry;
using Apex.Steering.Components;
using Apex.Units;
using Apex.Services;
using Apex.Steering;
using Apex;


namespace Cult
{
    [ApexComponent("Steering")]
    public class CultSteerForServerPosition : ArrivalBase, INeedPath
    {
        PersonObject pObj;
        CultSteerForSeparation steerForSeparation;
        SteerForPathComponent steerForPath;
        SteerForFormationComponent steerForFormation;
        public float isStopedForTargetTime;
        /// <summary>
        /// GetDesiredSteering dereferences pObj, so it depends on Start having run.
        /// </summary>
        void Start()
        {
            pObj = GetComponent<PersonObject>();
            steerForSeparation = pObj.GetComponent<CultSteerForSeparation>();
            steerForPath = pObj.GetComponent<SteerForPathComponent>();
            steerForFormation = pObj.GetComponent<SteerForFormationComponent>();
        }
        protected override void OnEnable()
        {
            var unit = GetComponent<SteerableUnitComponent>();
            unit.RegisterSteeringBehavior(this);
        }
        protected override void OnDisable()
        {
            var unit = GetComponent<SteerableUnitComponent>();
            unit.UnregisterSteeringBehavior(this);
        }
        public override void GetDesiredSteering(SteeringInput input, SteeringOutput output)
        {
            if (pObj.MovementCommander.ServerPosition.sqrMagnitude > 0f)
            {
                if ((pObj.MovementCommander.ServerPosition - this.transform.position).sqrMagnitude > 4f)
                {
                    // The raw offset is used, so the pull grows with distance: a target 5 units
                    // away gives an acceleration of length 5.
                    output.desiredAcceleration = pObj.MovementCommander.ServerPosition - this.transform.position;
                }

            }
        }
        public void ConsumePathResult(PathResult result)
        {

        }
    }


}
