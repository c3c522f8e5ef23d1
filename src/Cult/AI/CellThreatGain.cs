/*
 * Adds up threat, force and gain values from nearby map grid cells into one cell's totals. Each
 * neighbour is weighted by a linear falloff over Manhattan distance, and callers add one neighbour
 * per call. Because this is a struct, calls must be made on the stored variable and not on a copy,
 * or the sums are lost.
 */
using UnityEngine;

namespace Cult.AI
{
    internal struct CellThreatGain
    {
        #region Variables

        public float gain;
        public float allyGain;
        public float enemyUnitsGain;
        public float threat;
        public float force;

        #endregion

        #region Spreading

        /// <summary>
        /// Threat and force share the threat spread distance, while the gain values below use their
        /// own distance.
        /// </summary>
        internal void SetThreatAndForceValues(MapGridCell centerCell, MapGridCell cell, SpreadParameters spreadParameters)
        {
            var distanceFactor = DistanceFactor(centerCell, cell, spreadParameters.threatSpreadDistanceInCells);
            threat += cell.threat * distanceFactor;
            force += cell.force * distanceFactor;
        }

        internal void SetGainValues(MapGridCell centerCell, MapGridCell cell, SpreadParameters spreadParameters)
        {
            var distanceFactor = DistanceFactor(centerCell, cell, spreadParameters.gainSpreadDistanceInCells);
            gain += cell.gain * distanceFactor;
            allyGain += cell.allyGain * distanceFactor;
            enemyUnitsGain += cell.enemyUnitsGain * distanceFactor;
        }

        #endregion

        #region Helpers

        private float DistanceFactor(MapGridCell centerCell, MapGridCell cell, int maxDistanceInCells)
        {
            float distance = Mathf.Abs(centerCell.x - cell.x) + Mathf.Abs(centerCell.y - cell.y);
            // The factor reaches zero at twice the limit. With a limit of 4 cells, a cell 2 steps
            // away gives 1 - 2/8 = 0.75 and a cell 8 steps away gives 0. Cells farther out give a
            // negative factor and subtract.
            var factor = 1f - distance / (2 * maxDistanceInCells);
            return factor;
        }

        #endregion
    }
}
