using System;
using System.Collections.Generic;
using Cult;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The factories build classes from enum names ("Cult." + value) with Type.GetType inside the
    /// game assembly; every value must name a concrete class of the right base with the
    /// constructor the factory calls.
    /// </summary>
    public class ReflectionFactoryTests
    {
        private static void AssertFactoryType<TEnum>(Type baseType, Type[] ctorArgs, params TEnum[] skipped) where TEnum : struct, Enum
        {
            var problems = new List<string>();
            foreach (TEnum value in Enum.GetValues<TEnum>())
            {
                if (Array.IndexOf(skipped, value) >= 0)
                {
                    continue;
                }
                Type type = baseType.Assembly.GetType("Cult." + value);
                if (type == null || type.IsAbstract || !baseType.IsAssignableFrom(type) || type.GetConstructor(ctorArgs) == null)
                {
                    problems.Add(value.ToString());
                }
            }
            Assert.Empty(problems);
        }

        [Fact]
        public void EveryInteractionNamesAnInteractionClass()
        {
            AssertFactoryType(typeof(Interaction), new[] { typeof(OnMapObject) }, Interaction.Interactions.BlankInteraction);
            AssertFactoryType(typeof(Interaction), new[] { typeof(Person) }, Interaction.Interactions.BlankInteraction);
        }

        [Fact]
        public void EveryStrategyNamesAStrategyClass()
        {
            AssertFactoryType<Strategy.PossibleStrategies>(typeof(Strategy), new[] { typeof(Person) });
        }

        [Fact]
        public void EveryActionNamesAnActionClass()
        {
            AssertFactoryType(typeof(ActionBase), new[] { typeof(OnMapObject), typeof(ActionBase.PossibleActions) }, ActionBase.PossibleActions.None);
        }
    }
}
