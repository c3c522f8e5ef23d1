/*
 * Scores whether the AI's main or secondary temples or mines still have room for more resource
 * earners. In fixed mode it returns a set score when any chosen building has fewer earners than
 * its cap, and _not can invert this. In scaling mode it returns the free share of all capacity
 * times a maximum. Score stores the computer player in a field that every helper reads, so the
 * helpers must only run after Score has set it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Apex.AI;
using Apex.Serialization;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Cult.AI
{
    public class HasFreeSpotsInResourceBuilding : IContextualScorer, ICanBeDisabled
    {
        /// <summary>
        /// Main means the temple or mine closest to the HQ. Additional means all the others of that
        /// type.
        /// </summary>
        public enum EBuildingImportance
        {
            Main,
            Additional,
        }

        #region Variables

        [ApexSerialization] private BuildingTypeDescriptor.TypesOfBuildings _buildingType;
        [ApexSerialization] private EBuildingImportance _buildingImportance;
        /// <summary>
        /// The member dependencies show fixed mode and scaling mode in the editor as alternatives.
        /// </summary>
        [MemberDependency("_useScalingScore", false)] [ApexSerialization] public bool _useFixedScore;
        [MemberDependency("_useFixedScore", true)] [ApexSerialization] private bool _not;
        [MemberDependency("_useFixedScore", true)] [ApexSerialization] private float _score;

        [ApexSerialization] [MemberDependency("_useFixedScore", false)] public bool _useScalingScore = true;
        [MemberDependency("_useScalingScore", true)] [ApexSerialization] private float _maxScore;

        private ComputerPlayer _computerPlayer;

        #endregion

        #region Scorer

        public bool isDisabled { get; set; }

        public float Score(IAIContext context)
        {
            var computerPlayerContext = (NonHumanPlayerContext) context;
            _computerPlayer = computerPlayerContext.ComputerPlayer;
            // Without a computer player, fixed mode falls to the no-free-spots branch, so _not
            // still yields _score.
            if (_useFixedScore)
            {
                if (_computerPlayer != null && HasFreeSpots()) return _not ? 0 : _score;
                return _not ? _score : 0;
            }

            if (_useScalingScore && _computerPlayer != null)
            {
                // Example: two mines with caps of 4 each, holding 2 and 3 earners, give 3 empty
                // spots out of 8. A max score of 40 then yields 15. A building above its cap adds
                // a negative count.
                float emptySpots = EmptySpotsCount();
                float allSpotsCount = AllSpotsCount();
                // Zero capacity returns 0 instead of dividing by zero. This covers having no
                // matching buildings and having an unsupported building type.
                if (allSpotsCount > 0)
                {
                    var factor = emptySpots/allSpotsCount;
                    return factor * _maxScore;
                }
            }

            return 0;
        }

        #endregion

        #region Helpers

        private bool HasFreeSpots()
        {
            var possibleBuildings = ProperResourceBuildings();
            return possibleBuildings != null &&
                   possibleBuildings.Any(resourceBuilding =>
                       _computerPlayer.EarnersWithSpecificTargetCount(resourceBuilding) <
                       resourceBuilding.CurrentResourcersCap);
        }

        /// <summary>
        /// Returns null for building types other than Temple and Mine, and the callers treat null
        /// as no buildings. The Additional branches return lazy queries that are evaluated again on
        /// each enumeration.
        /// </summary>
        private IEnumerable<ResourceBuilding> ProperResourceBuildings()
        {
            IEnumerable<ResourceBuilding> possibleBuildings = null;
            if (_buildingType == BuildingTypeDescriptor.TypesOfBuildings.Temple)
            {
                var mainTemple = _computerPlayer.Cult.ClosestTempleToHq;
                if (_buildingImportance == EBuildingImportance.Main)
                {
                    // If there is no closest building, the list is empty.
                    possibleBuildings = mainTemple != null ? new List<ResourceBuilding> {mainTemple} : new List<ResourceBuilding>();

                }
                else
                {
                    possibleBuildings = _computerPlayer.Cult.temples.Where(temple => temple != mainTemple);
                }
            }
            else if (_buildingType == BuildingTypeDescriptor.TypesOfBuildings.Mine)
            {
                var mainBank = _computerPlayer.Cult.ClosestMineToHq;
                if (_buildingImportance == EBuildingImportance.Main)
                {
                    possibleBuildings = mainBank != null ? new List<ResourceBuilding> {mainBank} : new List<ResourceBuilding>();
                }
                else
                {
                    possibleBuildings = _computerPlayer.Cult.mines.Where(bank => bank != mainBank);
                }
            }

            return possibleBuildings;
        }

        private int EmptySpotsCount()
        {
            var possibleBuildings = ProperResourceBuildings();
            // Free spots are cap minus assigned earners, summed across the buildings. A null list
            // gives 0.
            return possibleBuildings?.Sum(resourceBuilding =>
                resourceBuilding.CurrentResourcersCap - _computerPlayer.EarnersWithSpecificTargetCount(resourceBuilding)) ?? 0;
        }

        private int AllSpotsCount()
        {
            var possibleBuildings = ProperResourceBuildings();
            var allSpotsCount = possibleBuildings?.Sum(resourceBuilding => resourceBuilding.CurrentResourcersCap) ?? 0;
            return allSpotsCount;
        }

        #endregion
    }
}
