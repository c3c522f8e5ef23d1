/*
 * Gives a grid cell an integer cost for the given unit properties.
 */
using Apex.WorldGeometry;

namespace Apex.PathFinding
{

    public interface ICellCostStrategy
    {
        int GetCellCost(IGridCell cell, object unitProperties);
    }

}
