/*
 * Steering scanner for buildings. It registers with the navigation load balancer at scanInterval
 * and, on each update, refreshes _units from SpatialAwareness at the building's current position.
 * OnDisable removes the registration, so enabling the component again registers it again.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Apex;
using Apex.Steering;
using Apex.Steering.Components;
using Apex.LoadBalancing;
using Apex.WorldGeometry;

namespace Cult
{
    /// <summary>
    /// 	This scanner gives you a list of objects located near the game object
    /// 	hosting the scanner.
    /// </summary>
    [ApexComponent("Steering")]
    [AddComponentMenu("Apex/Unit/Navigation/Steering/Building Steering Scanner", 1068)]
    public class BuildingSteeringScanner : SteeringScanner
    {
        private SpatialAwareness _spatialAwareness = null;

		#region Constructors
		public BuildingSteeringScanner()
		{
		}
        #endregion

        #region Behavior

        protected override void OnStartAndEnable()
        {
            NavLoadBalancer.scanners.Add(this, scanInterval, false);

            Collider collider = GetComponent<Collider>();

            _spatialAwareness = GetComponent<SpatialAwareness>();
            // Scans the units layer within scanRadius, passing this object's collider and the
            // distance-sort flag.
            _spatialAwareness.Initialize(scanRadius, Layers.units, collider, sortUnitsWithDistance);
        }

        void OnDisable()
        {
            NavLoadBalancer.scanners.Remove(this);
        }

        protected override Nullable<float> OnExecuteUpdate(float deltaTime, float nextInterval)
        {
            Vector3 position = transform.position;

            _units = _spatialAwareness.AnalyzeSurroundings(position);

            // Returns null instead of a new interval.
            return null;
        }
        #endregion
    }
}
