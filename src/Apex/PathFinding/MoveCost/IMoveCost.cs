/*
 * Integer move costs between positions, a heuristic toward a goal, and a base move cost.
 */
using Apex.WorldGeometry;

namespace Apex.PathFinding.MoveCost
{
    public interface IMoveCost
    {
        int baseMoveCost { get; }

        int GetMoveCost(IPositioned current, IPositioned other);

        int GetHeuristic(IPositioned current, IPositioned goal);
    }
}
