/*
 * Base for AI rules that are evaluated at most once per configured interval; subclasses supply the
 * condition and, optionally, a snapshot stored after each check.
 */
namespace Cult.AI
{
    internal abstract class IntervalRule
    {
        private readonly float _checkInterval;
        public readonly float threshold;
        private float _lastCheckTimestamp;
        public EAIRule Rule { get; }

        protected IntervalRule(EAIRule rule)
        {
            Rule = rule;
            var rulesTranslator = GameFlowController.i.GameMechanicsParameters.aiParameters.rulesTranslator;
            _checkInterval = rulesTranslator.CheckInterval(rule);
            threshold = rulesTranslator.CheckThreshold(rule);
            _lastCheckTimestamp = CGC.time;
        }

        /// <summary>
        /// Reading this has side effects. Only after strictly more than the interval since the last
        /// check does it run CheckCondition and then SaveState, so each check compares with the
        /// previous snapshot; otherwise it returns false.
        /// </summary>
        public bool IsRuleFulfilled {
            get {
                var result = false;
                if (CGC.time - _lastCheckTimestamp > _checkInterval) {
                    _lastCheckTimestamp = CGC.time;
                    result = CheckCondition();
                    SaveState();
                }

                return result;
            }
        }

        
        protected virtual void SaveState() { }
        protected abstract bool CheckCondition();
    }
}
