/*
 * A marker interface: it declares no members for implementers to provide.
 */
namespace Cult
{
    public interface IDogmaAccess
    {
    }
}
