/*
 * Six relational comparisons plus Always, in the AI namespace.
 */
namespace Cult.AI
{
    public enum CompareOperator
    {
        Equal,
        NotEqual,
        LessThan,
        LessThanOrEqual,
        GreaterThan,
        GreaterThanOrEqual,
        Always
    }
}
