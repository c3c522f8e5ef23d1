using Apex.AI;

namespace Cult.AI
{
    public static class CultUtils
    {
        /// <summary>
        /// Evaluates a CompareOperator with value on the left and comparison on the right, so
        /// GreaterThan with 5 and 3 is true.
        /// </summary>
        public static bool IsOperatorTrue(CompareOperator op, float value, float comparison)
        {
            switch (op)
            {
                case CompareOperator.Equal:
                    return value == comparison;
                case CompareOperator.GreaterThan:
                    return value > comparison;
                case CompareOperator.GreaterThanOrEqual:
                    return value >= comparison;
                case CompareOperator.LessThan:
                    return value < comparison;
                case CompareOperator.LessThanOrEqual:
                    return value <= comparison;
                case CompareOperator.NotEqual:
                    return value != comparison;
                // Always ignores both values.
                case CompareOperator.Always:
                    return true;
            }

            // Any operator without a case above yields false.
            return false;
        }
    }
}
