/*
 * Adds an Apex DynamicObstacle to the one object in a hierarchy that carries a MeshCollider. The
 * obstacle is set to adaptive bounding, no grid obstacle sensitivity, zero velocity prediction,
 * and stop-updating-when-stationary. A hierarchy with zero or several mesh colliders is only
 * logged and left untouched.
 */
using System.Linq;
using UnityEngine;
using Apex.WorldGeometry;

namespace Cult
{
    [CreateAssetMenu(fileName = nameof(ConfigureDynamicObstacle) + GenericOperation.AssetExtension,
            menuName = ScriptableAssetHelper.ScriptableObjectPath + nameof(GenericOperation) + "/" + nameof(ConfigureDynamicObstacle))]
    public class ConfigureDynamicObstacle : GenericOperation
    {
        public override void Operation(GameObject gameObject)
        {
            var colliders = gameObject.GetComponentsInChildren<MeshCollider>().ToList();
            // The count includes the root and only active children. For example, a prefab with two
            // mesh colliders logs "has 2 mesh colliders" and gets no obstacle.
            if (colliders.Count == 1)
            {
                GameObject objectToAdd = colliders[0].gameObject;
                DynamicObstacle dynamicObstacle = objectToAdd.GetComponent<DynamicObstacle>();
                // An existing obstacle keeps its own settings, since the settings are applied only
                // to a newly added component.
                if (dynamicObstacle == null)
                {
                    dynamicObstacle = objectToAdd.AddComponent<DynamicObstacle>();
                    dynamicObstacle.boundingMode = DynamicObstacle.Bounding.Adaptive;
                    dynamicObstacle.useGridObstacleSensitivity = false;
                    dynamicObstacle.velocityPredictionFactor = 0;
                    dynamicObstacle.stopUpdatingIfStationary = true;
                }
                else
                {
                    Debug.LogError($"{gameObject.name} already has a dynamic obstacle component!");
                }
            }
            else
            {
                Debug.LogError($"{gameObject.name} has {colliders.Count} mesh colliders!");
            }
        }
    }
}
