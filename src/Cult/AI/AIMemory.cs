/*
 * An empty interface in the AI namespace; it declares no members.
 */
namespace Cult.AI
{
    public interface AIMemory
    {
    }
}
