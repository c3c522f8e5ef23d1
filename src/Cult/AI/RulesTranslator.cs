/*
 * Holds the per-rule table loaded from sheet rows or from JSON. Each row has a check interval, a
 * threshold, and the nonzero scenario and economy score deltas. UpdateScenarioProgression applies
 * a rule's deltas to a ScenarioProgression and logs the call. CheckInterval and CheckThreshold
 * give the other rule classes their timing and limits, returning 0 for rules not in the table.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Cult.Helper;
using GoogleSheetsToUnity;
using UnityEngine;

namespace Cult.AI
{
    public class RulesTranslator : SheetData
    {
        [Serializable]
        class ScenarioScore
        {
            public EComputerScenario scenario;
            public float score;

            public ScenarioScore(EComputerScenario scenario, float score)
            {
                this.scenario = scenario;
                this.score = score;
            }
        }

        [Serializable]
        class EconomyScore
        {
            public EEconomySpending spendingType;
            public float score;
            public EconomyScore(EEconomySpending spendingType, float score)
            {
                this.spendingType = spendingType;
                this.score = score;
            }
        }


        [SerializeField]
        Dictionary<EAIRule, RuleRow> _rulesRows = new Dictionary<EAIRule, RuleRow>();

        [Serializable]
        private class RuleRow
        {
            public float checkInterval;
            public float threshold;
            
            public List<ScenarioScore> scenarioScores = new List<ScenarioScore>();
            public List<EconomyScore> economyScores = new List<EconomyScore>();
	        
            /// <summary>
            /// Column layout: 0 is the rule name (read by the caller), 1 the interval, 2 the
            /// threshold, 3 to 5 and 7 the scenario scores, and 10 to 13 the economy scores.
            /// Columns 6, 8 and 9 are not read. A row with fewer than 14 cells throws on indexing.
            /// </summary>
            public RuleRow(IReadOnlyList<GSTU_Cell> row)
            {
                checkInterval = ParseInterval(row[1].value);
                threshold = ParseInterval(row[2].value);
                TryAddScenarioScore(EComputerScenario.Conquer, row[3].value);
                TryAddScenarioScore(EComputerScenario.Defensive, row[4].value);
                TryAddScenarioScore(EComputerScenario.Harass, row[5].value);
                //skip the other scenario row (six) as its deprecated
                TryAddScenarioScore(EComputerScenario.Aggressive, row[7].value);
                
                TryAddEconomyScore(EEconomySpending.Units, row[10].value);
                TryAddEconomyScore(EEconomySpending.UnitSkills, row[11].value);
                TryAddEconomyScore(EEconomySpending.Resources, row[12].value);
                TryAddEconomyScore(EEconomySpending.Dogmas, row[13].value);
            }

            /// <summary>
            /// Also used for the threshold. The invariant culture parses "1.5" the same on any
            /// locale, and thousands separators are allowed, so "1,000" gives 1000. A failed parse
            /// returns 0 because TryParse sets the out value to 0.
            /// </summary>
            float ParseInterval(string valueWord)
            {
                Single.TryParse(valueWord, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out float result);
                return result;
            }

            void TryAddScenarioScore(EComputerScenario scenario, string valueWord)
            {
                // Empty, unparsable or zero cells add no entry, so a rule carries only the scores
                // it actually changes.
                if (Single.TryParse(valueWord, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out var result) &&
                    Math.Abs(result) > Single.Epsilon)
                {
                    AddScenarioScore(new ScenarioScore(scenario, result));
                }
            }

            void AddScenarioScore(ScenarioScore scenarioScore)
            {
                scenarioScores.Add(scenarioScore);
            }
            
            void TryAddEconomyScore(EEconomySpending economySpending, string valueWord)
            {
                if (Single.TryParse(valueWord, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out var result) &&
                    Math.Abs(result) > Single.Epsilon)
                {
                    AddEconomyScore(new EconomyScore(economySpending, result));
                }
            }

            void AddEconomyScore(EconomyScore economyScore)
            {
                economyScores.Add(economyScore);
            }
        }

        protected override string JsonFileName => nameof(RulesTranslator);
		
        /// <summary>
        /// Row 0 is skipped, and exactly as many rows as there are EAIRule values are read, from 1
        /// to Length, so loadedData needs Length + 1 rows. An unknown name is logged and skipped. A
        /// duplicate rule name makes Add throw.
        /// </summary>
        public override void LoadDataFromSheet(List<RowData> loadedData)
        {
            _rulesRows.Clear();
            var rules = (EAIRule[])Enum.GetValues(typeof(EAIRule));
            for (int i = 1 ; i <= rules.Length; i++)
            {
                List<GSTU_Cell> row = loadedData[i].cells;
                string ruleWord = row[0].value;
                if (Enum.TryParse(ruleWord, out EAIRule rule))
                {
                    RuleRow ruleRow = new RuleRow(row);
					
                    _rulesRows.Add(rule,ruleRow);
                }
                else
                {
                    Debug.LogError($"RulesTranslator: cannot parse rule: {ruleWord}");
                }
            }
        }

        protected override void LoadDataFromJson()
        {
            // Reads a full RulesTranslator from the JSON path and takes only its rule table.
            var loadedClass = JsonHelper.LoadJson<RulesTranslator>(JsonPath);
            _rulesRows = loadedClass._rulesRows;
        }

        /// <summary>
        /// A rule missing from the table only logs an error, but the invocation is still logged.
        /// Each scenario score is added separately, so each one may trigger a scenario switch.
        /// </summary>
        public void UpdateScenarioProgression(ScenarioProgression scenarioProgression, EAIRule rule)
        {
            if (_rulesRows.TryGetValue(rule, out var row))
            {
                foreach (var scoreEntry in row.scenarioScores)
                {
                    scenarioProgression.AddScore(scoreEntry.scenario, scoreEntry.score);
                }
                
                foreach (var scoreEntry in row.economyScores)
                {
                    scenarioProgression.AddScore(scoreEntry.spendingType, scoreEntry.score);
                }
            }
            else
            {
                Debug.LogError($"Rule {rule} isn't defined in RulesTranslator");
            }
            scenarioProgression.LogRuleInvocation(rule);
        }

        /// <summary>
        /// Returns 0 for a missing rule. For MaxFrequencyRules this means no throttling.
        /// </summary>
        public float CheckInterval(EAIRule rule)
        {
            float result = 0;
            if (_rulesRows.TryGetValue(rule, out var row))
            {
                result = row.checkInterval;
            }
            return result;
        }
        
        public float CheckThreshold(EAIRule rule)
        {
            float result = 0;
            if (_rulesRows.TryGetValue(rule, out var row))
            {
                result = row.threshold;
            }
            return result;
        }
    }
}
