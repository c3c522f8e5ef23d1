/*
 * Two kinds of movement point; Target is value 0, the default.
 */
namespace Cult
{
    public enum EMovementPoint
    {
        Target,
        WayPoint
    }
}
