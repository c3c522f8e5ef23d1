/*
 * Checks whether the AI's main mine or temple, the one closest to its HQ, has reached at least a
 * set level. It returns _score or 0, and _not swaps the two.
 */
using Apex.AI;
using Apex.Serialization;
using UnityEngine;

namespace Cult.AI
{
    public class IsMainResourceBuildingUpgraded : IContextualScorer, ICanBeDisabled
    {
        #region Variables

        /// <summary>
        /// Only Mine and Temple select a building. Any other type always takes the not-upgraded
        /// path.
        /// </summary>
        [ApexSerialization] private BuildingTypeDescriptor.TypesOfBuildings _buildingType;
        [ApexSerialization] private OnMapObject.ELevel _isUpgradedToLevel;
        [ApexSerialization] private bool _not;
        [ApexSerialization] private float _score;
        private ComputerPlayer _computerPlayer;
        #endregion

        #region Scorer

        public bool isDisabled { get; set; }

        public float Score(IAIContext context)
        {
            var computerPlayerContext = (NonHumanPlayerContext) context;
            _computerPlayer = computerPlayerContext.ComputerPlayer;

            Building resourceBuilding = null;
            if (_buildingType == BuildingTypeDescriptor.TypesOfBuildings.Mine)
            {
                resourceBuilding = _computerPlayer.Cult.ClosestMineToHq;
            }
            else if (_buildingType == BuildingTypeDescriptor.TypesOfBuildings.Temple)
            {
                resourceBuilding = _computerPlayer.Cult.ClosestTempleToHq;
            }

            if (resourceBuilding != null)
            {
                // Levels are compared by their enum numbers, so any level at or above the wanted
                // one passes.
                var currentLevel = (int) resourceBuilding.Level;
                var wantedLevel = (int) _isUpgradedToLevel;
                if (currentLevel >= wantedLevel) return _not ? 0 : _score;
            }

            // A missing building counts as not upgraded, so with _not set this yields _score.
            return _not ? _score : 0;
        }

        #endregion
    }
}
