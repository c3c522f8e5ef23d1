/*
 * Each interval rule pairs a rule id with a condition on the AI's and its opponent's state, mostly
 * a count comparison with a margin, a percentage of unit threat, or time since the last
 * engagement. The constructor builds the rule list once. On each CustomUpdate, every rule whose
 * IsRuleFulfilled is true is passed by id to the RulesTranslator. The translator then adds that
 * rule's scenario and economy scores to the shared ScenarioProgression. The conditions read the
 * rule's threshold, except the engagement pair, which reads the translator's check interval
 * instead.
 */
using System.Collections.Generic;

namespace Cult.AI
{
    class IntervalRules
    {
        /// <summary>
        /// Built once in InitializeRules. Its order is the order in which CustomUpdate checks the
        /// rules and adds their scores.
        /// </summary>
        List<IntervalRule> _ruleCheckers;
        RulesTranslator _rulesTranslator;

        ComputerPlayer _computerPlayer;
        /// <summary>
        /// Taken once from OppositePlayer in the constructor. If the computer player's opponent
        /// changes later, this reference still points to the old one.
        /// </summary>
        Player _oponent;
        readonly ScenarioProgression _scenarioProgression;

        public IntervalRules(ComputerPlayer computerPlayer, ScenarioProgression scenarioProgression)
        {
            _computerPlayer = computerPlayer;
            _oponent = computerPlayer.OppositePlayer;
            _scenarioProgression = scenarioProgression;
            InitializeRules();
		}

        /// <summary>
        /// Fetched from the game parameters on first use rather than in the constructor.
        /// GameFlowController only has to be ready when a condition or an invocation first needs
        /// the translator.
        /// </summary>
        private RulesTranslator RulesTranslator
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


        private void InitializeRules()
        {
            // Each SimpleIntervalRule gets a predicate method below, and that method receives the
            // rule so it can read its threshold. The money and faith gain rules are subclasses
            // with their own state and condition.
            _ruleCheckers = new List<IntervalRule>
            {
                new SimpleIntervalRule(EAIRule.AiControlsMoreSeraphs, AiHasMoreSeraphs),
                new SimpleIntervalRule(EAIRule.PlayerControlsMoreSeraphs, OpponentHasMoreSeraphs),
                new SimpleIntervalRule(EAIRule.AiControlsMoreSpecialBuildings, AiHasMoreNonSeraphBuildings),
                new SimpleIntervalRule(EAIRule.PlayerControlsMoreSpecialBuildings, OpponentHasMoreNonSeraphBuildings),
                new SimpleIntervalRule(EAIRule.AiHasMoreSkills, AiHasMoreSkills),
                new SimpleIntervalRule(EAIRule.PlayerHasMoreSkills, PlayerHasMoreSkills),
                new SimpleIntervalRule(EAIRule.AiHasMoreUnits, AiHasMoreUnits),
                new SimpleIntervalRule(EAIRule.PlayerHasMoreUnits, PlayerHasMoreUnits),
                new SimpleIntervalRule(EAIRule.AiHasMoreDogmas, AiHasMoreDogmas),
                new SimpleIntervalRule(EAIRule.PlayerHasMoreDogmas, PlayerHasMoreDogmas),
                
                new MoneyGainIntervalRule(_computerPlayer),
                new FaithGainIntervalRule(_computerPlayer),
                
                new SimpleIntervalRule(EAIRule.Engagement, Engagement),
                new SimpleIntervalRule(EAIRule.NoEngagement, NoEngagement),
                
                new SimpleIntervalRule(EAIRule.AiConqueredMostSectors, AiConqueredMostSectors),
                new SimpleIntervalRule(EAIRule.AiHasHugeForceAdvantage, AiHasHugeForceAdvantage),
                
                new SimpleIntervalRule(EAIRule.PlayerHaveLotsOfForceOnAiTerrain, PlayerHaveLotsOfForceOnAiTerrain),
                new SimpleIntervalRule(EAIRule.PlayerHaveLotsOfForceOnPlayerTerrain, PlayerHaveLotsOfForceOnPlayerTerrain),
                
                new SimpleIntervalRule(EAIRule.AiIsNearPopulationLimit, AiIsNearPopulationLimit),
                
                new SimpleIntervalRule(EAIRule.AiHasLotsOfFaith, AiHasLotsOfFaith),
                new SimpleIntervalRule(EAIRule.AiHasLotsOfCrypto, AiHasLotsOfCrypto),
                new SimpleIntervalRule(EAIRule.PlayerDoesntLeaveFaithBuffer, PlayerDoesntLeaveFaithBuffer)
            };
        }

        
        /// <summary>
        /// The threshold is a margin the leader must exceed. For example, with AI 5 and opponent 3,
        /// threshold 1 gives 5 &gt; 4 (true), while threshold 2 gives 5 &gt; 5 (false). With a
        /// threshold of zero or more, a mirrored pair such as this and OpponentHasMoreSeraphs
        /// cannot both fire in one check.
        /// </summary>
        bool AiHasMoreSeraphs(SimpleIntervalRule rule) => _computerPlayer.Cult.CheckpointsCount > _oponent.Cult.CheckpointsCount + rule.threshold;

        bool OpponentHasMoreSeraphs(SimpleIntervalRule rule) => _oponent.Cult.CheckpointsCount > _computerPlayer.Cult.CheckpointsCount + rule.threshold;

        bool AiHasMoreNonSeraphBuildings(SimpleIntervalRule rule) => _computerPlayer.Cult.NonSeraphBuildingsCount > _oponent.Cult.NonSeraphBuildingsCount + rule.threshold;

        bool OpponentHasMoreNonSeraphBuildings(SimpleIntervalRule rule) => _oponent.Cult.NonSeraphBuildingsCount > _computerPlayer.Cult.NonSeraphBuildingsCount + rule.threshold;

        bool AiHasMoreSkills(SimpleIntervalRule rule) => _computerPlayer.Cult.UnlockedTechnologiesFromAction > _oponent.Cult.UnlockedTechnologiesFromAction + rule.threshold;

        bool PlayerHasMoreSkills(SimpleIntervalRule rule) => _oponent.Cult.UnlockedTechnologiesFromAction > _computerPlayer.Cult.UnlockedTechnologiesFromAction + rule.threshold;

        /// <summary>
        /// The opponent side here is the number of enemy observations the AI holds, not the
        /// opponent's own believer count as in the other comparisons.
        /// </summary>
        bool AiHasMoreUnits(SimpleIntervalRule rule) => _computerPlayer.Cult.BelieversCount > _computerPlayer.EnemyObservations.Count + rule.threshold;

        bool PlayerHasMoreUnits(SimpleIntervalRule rule) => _computerPlayer.EnemyObservations.Count > _computerPlayer.Cult.BelieversCount + rule.threshold;

        bool AiHasMoreDogmas(SimpleIntervalRule rule) => _computerPlayer.DogmaManager.UnlockedDogmasCount > _oponent.DogmaManager.UnlockedDogmasCount + rule.threshold;

        bool PlayerHasMoreDogmas(SimpleIntervalRule rule) => _oponent.DogmaManager.UnlockedDogmasCount > _computerPlayer.DogmaManager.UnlockedDogmasCount + rule.threshold;

        /// <summary>
        /// Uses the translator's check interval for Engagement, not rule.threshold. For example,
        /// with interval 10 and the last engagement at 95, time 100 gives 5 &lt; 10, so the rule
        /// fires.
        /// </summary>
        bool Engagement(SimpleIntervalRule rule)
        {
            var engagementInterval = RulesTranslator.CheckInterval(EAIRule.Engagement);
            return CGC.time - _computerPlayer.LastEngagementTimestamp < engagementInterval;
        }

        /// <summary>
        /// The mirror of Engagement, using its own interval. The comparison is strict, so when the
        /// elapsed time equals the interval, this rule does not fire.
        /// </summary>
        bool NoEngagement(SimpleIntervalRule rule)
        {
            var noEngagementInterval = RulesTranslator.CheckInterval(EAIRule.NoEngagement);
            return CGC.time - _computerPlayer.LastEngagementTimestamp > noEngagementInterval;
        }
        
        /// <summary>
        /// Fires when the AI owns all interactable buildings but at most threshold of them. For
        /// example, with 12 buildings and threshold 2, owning 10 or more fires it.
        /// </summary>
        bool AiConqueredMostSectors(SimpleIntervalRule rule)
        {
            var buildingsOnMap = CGC.i.PersonManager.InteractableBuildingsCount;
            var conqueredSectors = _computerPlayer.Cult.BuildingsCount;
            return conqueredSectors >= buildingsOnMap - rule.threshold;
        }

        /// <summary>
        /// Here the threshold is a ratio, not a margin. With threshold 2 and enemy threat 30, the
        /// AI needs more than 60. If the enemy threat is zero, any positive allied force passes.
        /// </summary>
        bool AiHasHugeForceAdvantage(SimpleIntervalRule rule)
        {
            var ourForce = _computerPlayer.AllyForceSum;
            var enemyForce = _computerPlayer.EnemyThreatSum;
            return ourForce > enemyForce * rule.threshold;
        }

        /// <summary>
        /// Sums the opponent's units' CurrentThreat(true) into three buckets using those units' own
        /// sector flags. The enemy flag is checked first, so each unit lands in exactly one bucket.
        /// </summary>
        void CalculateThreatOnSectors(out float enemySectorsSum, out float allySectorsSum, out float neutralSectorsSum)
        {
            var units = _oponent.Cult.belivers;
            enemySectorsSum = 0f;
            allySectorsSum = 0f;
            neutralSectorsSum = 0f;
            foreach (var unit in units)
            {
                if (unit.IsOnEnemySector)
                {
                    enemySectorsSum += unit.CurrentThreat(true);
                }
                else if (unit.IsOnAllySector)
                {
                    allySectorsSum += unit.CurrentThreat(true);
                }
                else
                {
                    neutralSectorsSum += unit.CurrentThreat(true);
                }
            }
        }

        /// <summary>
        /// Compares the enemy-sector bucket's share of the total threat, as a percentage, with the
        /// threshold. For example, 30/(30+50+20) gives 30%. If all sums are zero, 0/0 is NaN and
        /// the comparison is false, so the rule does not fire.
        /// </summary>
        bool PlayerHaveLotsOfForceOnAiTerrain(SimpleIntervalRule arg)
        {
            CalculateThreatOnSectors(out float enemySectorsSum, out float allySectorsSum, out float neutralSectorsSum);
            return enemySectorsSum / (enemySectorsSum + allySectorsSum + neutralSectorsSum) * 100f > arg.threshold;
        }

        /// <summary>
        /// Same percentage as above, but for the allied-sector bucket. For example, 50/(30+50+20)
        /// gives 50%.
        /// </summary>
        bool PlayerHaveLotsOfForceOnPlayerTerrain(SimpleIntervalRule arg)
        {
            CalculateThreatOnSectors(out float enemySectorsSum, out float allySectorsSum, out float neutralSectorsSum);
            return allySectorsSum / (enemySectorsSum + allySectorsSum + neutralSectorsSum) * 100f > arg.threshold;
        }

        /// <summary>
        /// Fires when population is within threshold of the limit. For example, with limit 50 and
        /// threshold 5, it fires from population 46 upward.
        /// </summary>
        bool AiIsNearPopulationLimit(SimpleIntervalRule arg)
        {
            return _computerPlayer.Cult.Population > _computerPlayer.Cult.PersonsLimit - arg.threshold;
        }

        /// <summary>
        /// Here the threshold is an absolute amount of faith, not a margin against the opponent.
        /// </summary>
        bool AiHasLotsOfFaith(SimpleIntervalRule arg)
        {
            return _computerPlayer.Cult.Faith > arg.threshold;
        }

        bool AiHasLotsOfCrypto(SimpleIntervalRule arg)
        {
            return _computerPlayer.Cult.Money > arg.threshold;
        }

        /// <summary>
        /// The casts make the division floating point, so 20 faith of a maximum of 80 gives 25%,
        /// which fires under a threshold of 30. If the maximum is zero, the result is NaN or
        /// infinity, and the rule does not fire.
        /// </summary>
        bool PlayerDoesntLeaveFaithBuffer(SimpleIntervalRule arg)
        {
            Cult cult = _oponent.Cult;
            return (float)cult.Faith / (float)cult.MaxFaithOfUnits * 100 < arg.threshold;
        }

        /// <summary>
        /// Called from ScenarioProgression.CustomUpdate. Every rule fulfilled in the same pass adds
        /// its scores, in list order.
        /// </summary>
        public void CustomUpdate()
        {
            foreach (var ruleChecker in _ruleCheckers)
            {
                if (ruleChecker.IsRuleFulfilled)
                {
                    InvokeRule(ruleChecker.Rule);
                }
            }
        }

        /// <summary>
        /// The translator adds the rule's scores and also logs the invocation.
        /// </summary>
        void InvokeRule(EAIRule rule)
        {
            RulesTranslator.UpdateScenarioProgression(_scenarioProgression, rule);
        }
    }
}
