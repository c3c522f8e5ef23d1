/*
 * Delegate that receives a unit, its current destination and its path, and returns a path.
 */
using Apex.WorldBuilding;
using Apex.WorldGeometry;
using UnityEngine;

namespace Apex.PathFinding
{
    public delegate Path ReplanCallback(GameObject unit, IPositioned currentDestination, Path path);
}
