/*
 * Extension method that picks, from a sequence of IPosition items, the one nearest a given point.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Cult
{
    public static class Calculator
    {
        public static T WithClosestPositionTo<T>(this IEnumerable<T> collection, Vector3 position) where T : IPosition
        {
            T closestBuilding = default(T);
            float closestBuildingDistance = float.MaxValue;

            foreach (var building in collection)
            {
                // Squared distance ranks items the same way as real distance without a square
                // root; ties keep the earlier item, and an empty sequence returns default(T).
                float distance = (building.Position - position).sqrMagnitude;

                if (distance < closestBuildingDistance)
                {
                    closestBuildingDistance = distance;
                    closestBuilding = building;
                }
            }

            return closestBuilding;
        }
    }
}
