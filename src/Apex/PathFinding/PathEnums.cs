/*
 * Enumerations that select the cost provider, the pathing engine, the replan mode and the request
 * type.
 */
namespace Apex.PathFinding
{
    public enum CostProviderType
    {
        Diagonal,

        Euclidean,

        Cardinal,

        Manhattan,

        Custom

    }

    public enum PathingEngineType
    {
        Astar,

        JumpPointSearch
    }

    public enum ReplanMode
    {
        AtInterval,
        Dynamic,
        NoReplan,
        OnObstacleDetected
    }

    public enum RequestType {
        Normal,
        IntelOnly
    }

}
