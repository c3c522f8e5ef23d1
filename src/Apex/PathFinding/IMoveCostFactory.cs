/*
 * Factory contract that creates a move cost provider.
 */
using Apex.PathFinding.MoveCost;

namespace Apex.PathFinding
{
    public interface IMoveCostFactory
    {
        IMoveCost CreateMoveCostProvider();
    }
}
