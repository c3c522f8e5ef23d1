/*
 * Declares an enum with no named members, so its default value is 0.
 */
namespace Cult
{
    public enum EMission
    {

    }
}
