/*
 * Factory contract that creates a path smoother.
 */
namespace Apex.PathFinding
{

    public interface IPathSmootherFactory
    {
        ISmoothPaths CreateSmoother();
    }

}
