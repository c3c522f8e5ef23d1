/*
 * Steering behavior that adds itself to the unit's SteerableUnitComponent while enabled and
 * removes itself when disabled. Start caches the PersonObject, the SteeringScanner and sibling
 * steering components. GetDesiredSteering writes nothing to the output, and ConsumePathResult
 * ignores the path result it receives.
 */
using System.Collections.Generic;
using UnityEngine;
using Apex.AI.Components;
using Apex.PathFinding;
using Apex.WorldGeometry;
using Apex.Steering.Components;
using Apex.AI;
using Apex.Units;
using Apex.Services;
using Apex.DataStructures;
using Apex.Steering;

using Apex;


namespace Cult
{
    [ApexComponent("Steering")]
    public class CultSteerForSeekingTarget : ArrivalBase, INeedPath
    {
        PersonObject pObj;
        CultSteerForSeparation steerForSeparation;
        SteerForPathComponent steerForPath;
        SteeringScanner _scanner;
        SteerForFormationComponent steerForFormation;
        DynamicObstacle dynamicObstacle;
        bool shouldStop;
        float lastTimeCloseToStopedUnit;
        
        float lastTimeSeeking;
        PersonObject lastPobj;
        float lastPobjdistance;
        float avoidingTime;
        /// <summary>
        /// Pairs a PersonObject with a time value.
        /// </summary>
        public class checkedEnemyPair
        {
            public PersonObject pObj;
            public float time;
        }
        List<checkedEnemyPair> checkedEnemies= new List<checkedEnemyPair>();
        float currentOrientation;
        public float isStopedForTargetTime;
        void Start()
        {
            pObj = GetComponent<PersonObject>();
            _scanner = GetComponent<SteeringScanner>();
            steerForSeparation = pObj.GetComponent<CultSteerForSeparation>();
            steerForPath = pObj.GetComponent<SteerForPathComponent>();
            steerForFormation = pObj.GetComponent<SteerForFormationComponent>();
        }
        /// <summary>
        /// Looks up the SteerableUnitComponent on the same GameObject; if there is none,
        /// GetComponent returns null and the registration call throws.
        /// </summary>
        protected override void OnEnable()
        {
            var unit = GetComponent<SteerableUnitComponent>();
            unit.RegisterSteeringBehavior(this);
        }

        /// <summary>
        /// Mirrors OnEnable so that a disabled behavior is taken off the unit's list.
        /// </summary>
        protected override void OnDisable()
        {
            var unit = GetComponent<SteerableUnitComponent>();
            unit.UnregisterSteeringBehavior(this);
        }
        public override void GetDesiredSteering(SteeringInput input, SteeringOutput output)
        {
        }
        public void ConsumePathResult(PathResult result)
        {
            
        }
    }
}
