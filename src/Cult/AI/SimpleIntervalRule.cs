/*
 * An interval rule whose condition is a delegate. The delegate receives the rule itself, so it can
 * read the rule's threshold.
 */
using System;

namespace Cult.AI
{
    class SimpleIntervalRule : IntervalRule
    {
        private readonly Func<SimpleIntervalRule, bool> _condition;
        public SimpleIntervalRule(EAIRule rule, Func<SimpleIntervalRule, bool> condition) : base(rule)
        {
            _condition = condition;
        }

        protected override bool CheckCondition() => _condition(this);
    }
}
