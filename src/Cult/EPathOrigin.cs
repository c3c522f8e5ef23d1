/*
 * Three path origins; Cult is value 0, so it is the default.
 */
namespace Cult
{
    public enum EPathOrigin
    {
        Cult,
        Heresy,
        SquadMassCenter
    }
}
