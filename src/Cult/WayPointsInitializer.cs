/*
 * A scene step that visits every PersonObjectInitializer in the scene. For each patrol waypoint
 * with a target object, it reuses the WayPoint component already on that object or adds one, then
 * stores it on the waypoint entry.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Cult
{
	[CreateAssetMenu(fileName = "WayPointsInitializer.asset", menuName = "ScriptableObject/GenericSceneOperation/WayPointsInitializer")]
	public class WayPointsInitializer : GenericSceneOperation
	{
		public override void SceneOperation() {
			PersonObjectInitializer[] personObjects = FindObjectsOfType<PersonObjectInitializer>();
			foreach (PersonObjectInitializer personObject in personObjects) {
				List<PatrolWayPoint> patrolPath = personObject.patrollingPathIfPatrolStrategy;

				foreach (var patrolWayPoint in patrolPath) {
					// Null entries and entries without a target object are left untouched.
					if (patrolWayPoint != null && patrolWayPoint.gameObjectPoint != null) {
						patrolWayPoint.wayPoint = patrolWayPoint.gameObjectPoint.GetComponent<WayPoint>();
						if (patrolWayPoint.wayPoint == null)
							patrolWayPoint.wayPoint = patrolWayPoint.gameObjectPoint.AddComponent<WayPoint>();
					}
				}
			}
		}
	}
}
