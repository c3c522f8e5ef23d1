/*
 * Holds the four scenario scores in the same dual field-and-dictionary layout as the economy
 * scores. Each AddScore reports which scenario currently leads, but only once the highest score
 * passes SCENARIO_CHANGE_THRESHOLD. ScenarioProgression uses that report to decide on a switch.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Cult.AI
{
    public class WrappedScenarioScores : WrappedScores<EComputerScenario>
    {
        /// <summary>
        /// No scenario is reported until some score is strictly above 35.
        /// </summary>
        private const float SCENARIO_CHANGE_THRESHOLD = 35f;

        readonly ScoreWrapper<EComputerScenario> _conquer;
        readonly ScoreWrapper<EComputerScenario> _defensive;
        readonly ScoreWrapper<EComputerScenario> _harass;
        readonly ScoreWrapper<EComputerScenario> _aggressive;
        
        public WrappedScenarioScores()
        {
            _conquer = _conquer = new ScoreWrapper<EComputerScenario>(EComputerScenario.Conquer);
            _defensive = new ScoreWrapper<EComputerScenario>(EComputerScenario.Defensive);
            _harass = new ScoreWrapper<EComputerScenario>(EComputerScenario.Harass);
            _aggressive = new ScoreWrapper<EComputerScenario>(EComputerScenario.Aggressive);
            _scores = new Dictionary<EComputerScenario, ScoreWrapper<EComputerScenario>>()
            {
                {EComputerScenario.Conquer, _conquer},
                {EComputerScenario.Defensive, _defensive},
                {EComputerScenario.Harass, _harass},
                {EComputerScenario.Aggressive, _aggressive},
            };
        }

        /// <summary>
        /// Returns null while every score is at most 35. Otherwise it returns the first wrapper, in
        /// the dictionary's enumeration order, whose score equals the maximum. For example, scores
        /// 20, 50, 10 and 0 give Defensive. With a tie at 40, the first of the tied pair is
        /// returned.
        /// </summary>
        EComputerScenario? PreferableScenario
        {
            get
            {
                var wrappers = _scores.Values;
                var max = wrappers.Max(wrapper => wrapper.score);
                EComputerScenario? preferableScenario = null;
                if (max > SCENARIO_CHANGE_THRESHOLD)
                {
                    var preferableScenarioWrapper = wrappers.First(wrapper => Math.Abs(wrapper.score - max) < Single.Epsilon);
                    preferableScenario = preferableScenarioWrapper.Id;
                }
                return preferableScenario;
            }
        }

        /// <summary>
        /// Overwrites the scores directly and does not report a preferable scenario.
        /// </summary>
        public void CopyFrom(ScenarioScores archetype)
        {
            _conquer.score = archetype.conquer;
            _defensive.score = archetype.defensive;
            _harass.score = archetype.harass;
            _aggressive.score = archetype.aggressive;
        }

        public ScenarioScores ScenarioScores
        {
            get
            {
                var scenarioScores = new ScenarioScores()
                {
                    conquer = _conquer.score,
                    defensive = _defensive.score,
                    harass = _harass.score,
                    aggressive = _aggressive.score
                };
                return scenarioScores;
            }
        }

        /// <summary>
        /// Reports the leader after every addition, even when it is unchanged. The caller compares
        /// it with the current scenario.
        /// </summary>
        public EComputerScenario? AddScore(EComputerScenario scenarioType, float score)
        {
            InternalAddScore(scenarioType, score);
            return PreferableScenario;
        }
    }
}
