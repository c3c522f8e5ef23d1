/*
 * Checks CultUtils.IsOperatorTrue with the value first and the comparison second: 3 > 2 holds, 2
 * <= 2 holds, 2 != 2 fails, and Always holds even for 0 against 5.
 */
using Cult.AI;
using Xunit;

namespace Game.Tests
{
    public class CultUtilsTests
    {
        [Fact]
        public void IsOperatorTrueComparesValueWithComparison()
        {
            Assert.True(CultUtils.IsOperatorTrue(CompareOperator.GreaterThan, 3, 2));
            Assert.False(CultUtils.IsOperatorTrue(CompareOperator.LessThan, 3, 2));
            Assert.True(CultUtils.IsOperatorTrue(CompareOperator.LessThanOrEqual, 2, 2));
            Assert.False(CultUtils.IsOperatorTrue(CompareOperator.NotEqual, 2, 2));
            Assert.True(CultUtils.IsOperatorTrue(CompareOperator.Always, 0, 5));
        }
    }
}
