/*
 * Sums the current gain of every object in a map cell. As a side effect, it writes the cell's ally
 * gain and enemy unit gain, which are the fields CellThreatGain.SetGainValues reads.
 */
using Apex.AI;
using Apex.Serialization;
using UnityEngine;

namespace Cult.AI
{
    public sealed class MapGridCellOnMapObjectGainScorer : OptionScorerBase<MapGridCell>
    {
        #region Variables
        [ApexSerialization(defaultValue = 1f)]
        public float factor = 1;
        [ApexSerialization] public float maxScore = 20;
        #endregion
        public override float Score(IAIContext context, MapGridCell cell)
        {
            var computerPlayerContext = (NonHumanPlayerContext) context;
            var cult = computerPlayerContext.ComputerPlayer.Cult;
            var objectsOnMap = cell.mObjs;
            var gain = 0f;
            var objeckCount = objectsOnMap.Count;
            // These are reset first so that scoring the cell again replaces the previous values
            // instead of adding to them.
            cell.allyGain = 0;
            cell.enemyUnitsGain = 0;
            for (int i = 0; i < objeckCount; i++)
            {
                var onMapObject = objectsOnMap[i];
                var currentGain = onMapObject.CurrentGain();
                var onMapObjectCult = onMapObject.Cult;
                gain += currentGain;
                if (onMapObjectCult == cult)
                {
                    cell.allyGain += currentGain;
                }
                else if (!onMapObjectCult.IsNeutral && onMapObject is PersonObject)
                {
                    cell.enemyUnitsGain += currentGain;
                }    
            }
            
            return Mathf.Max(gain * factor, maxScore);
        }
    }
}
