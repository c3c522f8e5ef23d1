/*
 * Two mouse buttons; Left is value 0, so it is the default.
 */
namespace Cult
{
    public enum EMouseButtons
    {
        Left,
        Right
    }
}
