/*
 * ResolveDirectPath takes a path request and hands a path request back.
 */
namespace Apex.PathFinding
{
    using Apex.PathFinding.MoveCost;
    using Apex.WorldBuilding;
    using Apex.WorldGeometry;
    using UnityEngine;

    public interface IDirectPather
    {
        IPathRequest ResolveDirectPath(IPathRequest req);
    }
}
