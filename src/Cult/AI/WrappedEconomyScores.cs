/*
 * Holds the four economy scores. Each holder is referenced both by a named field and by the base
 * class's _scores dictionary. AddScore updates a holder by key through InternalAddScore, while
 * CopyFrom and EconomyScores use the named fields. Both paths reach the same objects, so they
 * always agree. Unlike the scenario version, adding a score reports nothing back.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Cult.AI
{
    public class WrappedEconomyScores : WrappedScores<EEconomySpending>
    {
        readonly ScoreWrapper<EEconomySpending> _units;
        readonly ScoreWrapper<EEconomySpending> _unitSkills;
        readonly ScoreWrapper<EEconomySpending> _resources;
        readonly ScoreWrapper<EEconomySpending> _dogmas;
        
        public WrappedEconomyScores()
        {
            _units = new ScoreWrapper<EEconomySpending>(EEconomySpending.Units);
            _unitSkills = new ScoreWrapper<EEconomySpending>(EEconomySpending.UnitSkills);
            _resources = new ScoreWrapper<EEconomySpending>(EEconomySpending.Resources);
            _dogmas = new ScoreWrapper<EEconomySpending>(EEconomySpending.Dogmas);
            _scores = new Dictionary<EEconomySpending, ScoreWrapper<EEconomySpending>>
            {
                {EEconomySpending.Units, _units},
                {EEconomySpending.UnitSkills, _unitSkills},
                {EEconomySpending.Resources, _resources},
                {EEconomySpending.Dogmas, _dogmas}
            };
        }

        /// <summary>
        /// Overwrites each score rather than adding to it.
        /// </summary>
        public void CopyFrom(EconomyScores archetype)
        {
            _units.score = archetype.units;
            _unitSkills.score = archetype.unitSkills;
            _resources.score = archetype.resources;
            _dogmas.score = archetype.dogmas;
        }

        /// <summary>
        /// Builds a new snapshot on each get, so changing the returned object does not affect these
        /// scores.
        /// </summary>
        public EconomyScores EconomyScores
        {
            get
            {
                var scores = new EconomyScores
                {
                    units = _units.score,
                    unitSkills = _unitSkills.score,
                    resources = _resources.score,
                    dogmas = _dogmas.score
                };
                return scores;
            }
        }

        public void AddScore(EEconomySpending economySpendingType, float score) => InternalAddScore(economySpendingType, score);
    }
}
