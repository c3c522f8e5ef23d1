using System;
using System.Collections.Generic;
using Apex.AI;
using Xunit;

namespace Game.Tests
{
    public class ApexAiTests
    {
        private sealed class TestContext : IAIContext
        {
            public readonly List<string> ran = new List<string>();
        }

        public sealed class RecordAction : ActionBase
        {
            public string tag;

            public override void Execute(IAIContext context)
            {
                ((TestContext)context).ran.Add(tag);
            }
        }

        [Fact]
        public void QualifierWithHigherScoreRunsItsAction()
        {
            // Two qualifiers scored by the project's TrueScorer (score plus a random wing of 0):
            // 3 against 7, both above threshold 1, so only the second one's action runs.
            string json = @"{
                'name': 'Test AI', 'id': '7d5e4f5a-1c2b-4a3d-9e8f-0a1b2c3d4e5f',
                'qualifiers': [
                    { 'type': 'sum of children', 'threshold': 1,
                      'scorers': [ { 'type': 'Cult.AI.TrueScorer', 'fields': { 'score': 3, '_randomWing': 0 } } ],
                      'action': { 'type': 'Game.Tests.ApexAiTests+RecordAction', 'fields': { 'tag': 'low' } } },
                    { 'type': 'sum of children', 'threshold': 1,
                      'scorers': [ { 'type': 'Cult.AI.TrueScorer', 'fields': { 'score': 7, '_randomWing': 0 } } ],
                      'action': { 'type': 'Game.Tests.ApexAiTests+RecordAction', 'fields': { 'tag': 'high' } } }
                ],
                'defaultAction': { 'type': 'Game.Tests.ApexAiTests+RecordAction', 'fields': { 'tag': 'default' } }
            }";

            IUtilityAI ai = AIManager.LoadFromJson(json);
            var context = new TestContext();
            ai.ExecuteOnce(context);

            Assert.Same(ai, AIManager.GetAI(new Guid("7d5e4f5a-1c2b-4a3d-9e8f-0a1b2c3d4e5f")));
            Assert.Same(ai, AIManager.GetAI("Test AI"));
            Assert.Equal(new[] { "high" }, context.ran);
        }
    }
}
