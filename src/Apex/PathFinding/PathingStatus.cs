/*
 * The states a path request can be in, from running through complete, partial or failed.
 */
namespace Apex.PathFinding
{
    public enum PathingStatus
    {
        Running,

        Failed,

        Decayed,

        StartOutsideGrid,

        EndOutsideGrid,

        NoRouteExists,

        DestinationBlocked,

        Complete,

        CompletePartial
    }

}
