/*
 * Order categories; Defensive is the only member, with value 0.
 */
namespace Cult.AI
{
    public enum OrderCategoryType
    {
        Defensive
    }
}
