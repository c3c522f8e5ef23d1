using System;
using System.Collections.Generic;
using Apex.AI;
using Xunit;

namespace Game.Tests
{
    public class AiBrainsTests
    {
        // The AIs shipped in src/Resources/AI, as the AIHQ prefab, the AI squad prefab and the
        // person prefab name them.
        private static readonly string[] Shipped =
        {
            "Computer Player Economy", "Computer Player Dogmas", "Computer Player Army", "AI Squad", "Unit Skills"
        };

        [Fact]
        public void ShippedAIsLoadFromResourcesAndAreMadeOfProjectClasses()
        {
            foreach (string name in Shipped)
            {
                UtilityAI ai = AIManager.GetAI(name) as UtilityAI;
                Assert.True(ai != null, name + " is not loaded");
                Assert.Same(ai, AIManager.GetAI(ai.id));
                Assert.NotEmpty(ai.rootSelector.qualifiers);
                foreach (Qualifier qualifier in ai.rootSelector.qualifiers)
                {
                    Assert.NotEmpty(qualifier.scorers);
                    foreach (IContextualScorer scorer in qualifier.scorers)
                    {
                        AssertProjectClass(scorer);
                    }

                    foreach (ActionBase action in Actions(qualifier.action))
                    {
                        AssertProjectClass(action);
                    }
                }
            }
        }

        private static IEnumerable<ActionBase> Actions(ActionBase action)
        {
            Assert.NotNull(action);
            CompositeAction composite = action as CompositeAction;
            return composite != null ? composite.actions : new List<ActionBase> { action };
        }

        private static void AssertProjectClass(object part)
        {
            Type type = part.GetType();
            Assert.True(type.Namespace == "Cult" || type.Namespace == "Cult.AI", type.FullName + " is not one of the project's classes");
        }
    }
}
