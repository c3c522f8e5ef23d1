/*
 * Rate-limits rules triggered by game events. TryInvokeRule drops a call that arrives within the
 * rule's check interval of the last accepted call. Otherwise it records the time and applies the
 * rule's scores. InitializeEvents subscribes a callback to every mine and temple that
 * PersonManager lists at that moment, so the cap-reached rules go through the same limit.
 */
using System;
using System.Collections.Generic;

namespace Cult.AI
{
    class MaxFrequencyRules
    {
        /// <summary>
        /// Only these three rules have entries, so TryInvokeRule with any other rule throws
        /// KeyNotFoundException. Starting at float.MinValue lets the first call pass.
        /// </summary>
        Dictionary<EAIRule, float> _ruleInvokesTimestamps = new Dictionary<EAIRule, float>
        {
            {EAIRule.AiCantAffordDogma, float.MinValue},
            {EAIRule.CryptoCapReached, float.MinValue},
            {EAIRule.FaithCapReached, float.MinValue},
        };
        ScenarioProgression _scenarioProgression;
        ComputerPlayer _computerPlayer;
        RulesTranslator _rulesTranslator;

        public MaxFrequencyRules(ScenarioProgression scenarioProgression, ComputerPlayer computerPlayer)
        {
            _scenarioProgression = scenarioProgression;
            _computerPlayer = computerPlayer;
        }
        
        RulesTranslator AiParametersRulesTranslator
        {
            get
            {
                if (_rulesTranslator == null)
                {
                    _rulesTranslator = GameFlowController.i.GameMechanicsParameters.aiParameters.rulesTranslator;
                }
                return _rulesTranslator;
            }
        }

        public void TryInvokeRule(EAIRule rule)
        {
            // For example, with interval 30 and the last accepted call at 100, a call at 120 gives
            // 20 < 30 and is dropped, while a call at 130 is accepted. An interval of zero never
            // drops a call.
            if (CGC.time - _ruleInvokesTimestamps[rule] < AiParametersRulesTranslator.CheckInterval(rule))
            {
                return;
            }

            _ruleInvokesTimestamps[rule] = CGC.time;
            InvokeRule(rule);
        }

        void InvokeRule(EAIRule rule)
        {
            AiParametersRulesTranslator.UpdateScenarioProgression(_scenarioProgression, rule);
        }

        public void InitializeEvents()
        {
            RegisterOnCapReached();
        }

        void RegisterOnCapReached()
        {
            PersonManager personManager = CGC.i.PersonManager;
            foreach (Mine mine in personManager.Mines)
            {
                mine.RegisterOnCapReached(
                    TryInvokeCapReached(mine,EAIRule.CryptoCapReached));
            }
            foreach (Temple temple in personManager.Temples)
            {
                temple.RegisterOnCapReached(
                    TryInvokeCapReached(temple, EAIRule.FaithCapReached));
            }
        }

        /// <summary>
        /// The returned callback checks ownership when the event fires, not at registration. It
        /// acts only when the cap becomes reached and the building is allied to the AI's cult.
        /// </summary>
        Action<bool> TryInvokeCapReached (ResourceBuilding resourceBuilding, EAIRule rule)
        {
            return (bool isCapReached) =>
            {
                if (isCapReached && resourceBuilding.IsAllyTo(_computerPlayer.Cult))
                {
                    TryInvokeRule(rule);
                }
            };
        }
    }
}
