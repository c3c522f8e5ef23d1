/*
 * A marker interface with no members to implement.
 */
namespace Cult
{
    public interface UpdatedObject
    {
    }
}
