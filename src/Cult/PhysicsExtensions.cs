/*
 * Returns the objects inside a cone: OverlapSphere gathers colliders within maxRadius on
 * layerMask, and those whose transform position lies under half of coneAngle off direction are
 * kept, so 90 admits up to 45 degrees. An object with several colliders can appear more than once.
 */
using System.Collections.Generic;

using UnityEngine;

namespace Cult
{
  public static class PhysicsExtensions
  {
    public static List<GameObject> ConeCastAll(Vector3 origin, float maxRadius, Vector3 direction, float coneAngle, LayerMask layerMask)
    {
      Collider[] overlaps = Physics.OverlapSphere(origin, maxRadius, layerMask);
      List<GameObject> gameObjects = new List<GameObject>();
      for (int i = 0; i < overlaps.Length; i++)
      {
        Vector3 position = overlaps[i].gameObject.transform.position;
        Vector3 distance = position - origin;
        float angle = Vector3.Angle(direction, distance);

        if (angle < coneAngle / 2)
        {
          gameObjects.Add(overlaps[i].gameObject);
        }
      }

      return gameObjects;
    }
  }
}
