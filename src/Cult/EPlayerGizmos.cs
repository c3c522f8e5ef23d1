/*
 * None is value 0, so fields of this type start as None.
 */
namespace Cult
{
    public enum EPlayerGizmos
    {
        None,
        First,
        Second
    }
}
