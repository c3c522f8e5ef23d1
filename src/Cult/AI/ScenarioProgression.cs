/*
 * Owns one AI's scenario and economy score tallies and the three rule sources that feed them. The
 * constructor creates the event and frequency rules. EventsInitialization subscribes them and then
 * creates the interval rules, and it must run before CustomUpdate, otherwise _intervalRules is
 * null. Scenario score additions can make the computer player pick a new scenario. Save and Load
 * store both tallies under IDs derived from the player's.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Cult.AI
{
    public class ScenarioProgression : ISavable
    {
        private readonly ComputerPlayer _computerPlayer;
        private readonly WrappedScenarioScores _scenarioScores;
        private readonly WrappedEconomyScores _economyScores;

        private EventRules _eventRules;
        private IntervalRules _intervalRules;
        private MaxFrequencyRules _maxFrequencyRules;

        RulesTranslator _rulesTranslator;
        private RulesTranslator AiParametersRulesTranslator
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
        public WrappedScenarioScores ScenarioScores => _scenarioScores;
        public WrappedEconomyScores EconomyScores => _economyScores;

        public ScenarioProgression(ComputerPlayer computerPlayer)
        {
            _computerPlayer = computerPlayer;
            _scenarioScores = new WrappedScenarioScores();
            _economyScores = new WrappedEconomyScores();
            _eventRules = new EventRules(this, computerPlayer);
            _maxFrequencyRules = new MaxFrequencyRules(this, computerPlayer);
        }

        public void AddScore(EComputerScenario scenarioType, float score)
        {
            // The wrapped scores report the top scenario only above their change threshold. The
            // switch happens only when the player allows changes and the top scenario differs from
            // the current one.
            EComputerScenario? preferableScenario = _scenarioScores.AddScore(scenarioType, score);
            if (preferableScenario.HasValue && ShouldChangeScenario(preferableScenario.Value))
            {
                _computerPlayer.PickScenario(preferableScenario.Value);
            }
        }

        private bool ShouldChangeScenario(EComputerScenario preferredScenario)
        {
            return _computerPlayer.scenariosShouldBeChanged && preferredScenario != _computerPlayer.AiScenario.scenario;
        }

        public void AddScore(EEconomySpending economySpendingType, float score)
        {
            _economyScores.AddScore(economySpendingType, score);
        }

        /// <summary>
        /// Overwrites both tallies with the current AI scenario's defaults rather than adding to
        /// them.
        /// </summary>
        public void SetDefaultScores()
        {
            SetDefaultScenarioScores();
            SetDefaultEconomyScores();
        }

        void SetDefaultScenarioScores()
        {
            ScenarioScores scores = _computerPlayer.AiScenario.defaultScenarioScores;
            _scenarioScores.CopyFrom(scores);
        }

        void SetDefaultEconomyScores()
        {
            EconomyScores scores = _computerPlayer.AiScenario.defaultEconomyScores;
            _economyScores.CopyFrom(scores);
        }

        /// <summary>
        /// The interval rules are built here, not in the constructor. They read OppositePlayer when
        /// constructed, so the opponent is fixed at this call.
        /// </summary>
        public void EventsInitialization()
        {
            _eventRules.InitializeEvents();
            _maxFrequencyRules.InitializeEvents();
            _intervalRules = new IntervalRules(_computerPlayer, this);
        }

        public void CustomUpdate()
        {
            _intervalRules.CustomUpdate();
        }

        public void LogRuleInvocation(EAIRule rule)
        {
            string scenarioState = _computerPlayer.LogScenarioScores();
            string economyState = _computerPlayer.LogEconomyScores();
            _computerPlayer.LogAiDecision($"{rule}; {scenarioState}; {economyState}");
        }

        /// <summary>
        /// Valid only for rules that have an entry in MaxFrequencyRules' timestamp table.
        /// </summary>
        internal void TryInvokeFrequencyRule(EAIRule rule)
        {
            _maxFrequencyRules.TryInvokeRule(rule);
        }

        /// <summary>
        /// Applies a rule's scores directly, with no frequency limit.
        /// </summary>
        public void InvokeRule(EAIRule rule)
        {
            AiParametersRulesTranslator.UpdateScenarioProgression(this, rule);
        }

        public List<string> PrimitiveFields { get; }

        /// <summary>
        /// The ID follows the computer player's ID, and assignments are ignored.
        /// </summary>
        public string SavingID
        {
            get => $"{_computerPlayer.SavingID}scenarioProgression";
            set { }
        }

        /// <summary>
        /// The snapshots are saved under these suffixed IDs. Load builds the same IDs, so the
        /// suffixes must stay in step.
        /// </summary>
        public void Save(ES3File writer)
        {
            ScenarioScores scores = _scenarioScores.ScenarioScores;
            scores.SavingID = $"{SavingID}scenarioScores";
            scores.Save(writer);
            EconomyScores economyScores = _economyScores.EconomyScores;
            economyScores.SavingID = $"{SavingID}EconomyScores";
            economyScores.Save(writer);
        }

        /// <summary>
        /// Loads into fresh objects and copies the values into the existing wrappers. CopyFrom sets
        /// scores directly, so no scenario switch is checked here.
        /// </summary>
        public void Load(ES3File reader)
        {
            ScenarioScores scores = new ScenarioScores();
            scores.SavingID = $"{SavingID}scenarioScores";
            scores.Load(reader);
            _scenarioScores.CopyFrom(scores);
            
            EconomyScores economyScores = new EconomyScores();
            economyScores.SavingID = $"{SavingID}EconomyScores";
            economyScores.Load(reader);
            _economyScores.CopyFrom(economyScores);
        }
    }
}
