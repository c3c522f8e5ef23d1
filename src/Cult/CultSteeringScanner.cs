/*
 * Scanner that hands neighbour detection to a SpatialAwareness component on the same object,
 * initialised after the base start-up with the scan radius, unit layer, own collider and sort
 * setting. Each update scans around a point projected ahead along the current velocity and stores
 * the found units in _units.
 */
using System;
using System.Collections.Generic;
using Apex;
using Apex.LoadBalancing;
using Apex.Steering;
using Apex.Steering.Components;
using Apex.Utilities;
using Apex.WorldGeometry;
using UnityEngine;
using UnityEngine.Rendering;

namespace Cult
{
[ApexComponent("Steering")]
[AddComponentMenu("Apex/Unit/Navigation/Steering/Cult Steering Scanner", 1068)]
public class CultSteeringScanner : SteeringScanner
{

	private SpatialAwareness _spatialAwareness;

	protected override void OnStartAndEnable()
	{
		base.OnStartAndEnable();

		_spatialAwareness = GetComponent<SpatialAwareness>();
		_spatialAwareness.Initialize( scanRadius, Layers.units,
		                              _unitData.collider, sortUnitsWithDistance );
	}

	private void OnDisable()
	{
		NavLoadBalancer.scanners.Remove(this);
	}

	protected override float? OnExecuteUpdate( float deltaTime, float nextInterval )
	{
		var pos = transform.position;
		// A zero velocity normalises to a zero vector, so a unit that is standing still scans
		// around its own position.
		var center = (Math.Abs( forecastDistance ) > float.Epsilon)
			? pos + _unitData.velocity.normalized * forecastDistance
			: pos;

		_units = _spatialAwareness.AnalyzeSurroundings(center);

		return null;
	}
		
}
}
