/*
 * Finds the largest absolute threat and the largest absolute gain over all cells of the map grid
 * and stores them on the grid; for example, threats of -8, 3 and 5 give 8. With no cells, both
 * stay at float.MinValue.
 */
using Apex.AI;
using Apex.Serialization;
using UnityEngine;
namespace Cult.AI
{
    public sealed class UpdateMapGridThreatAndGainMax : Apex.AI.ActionBase
    {
        public override void Execute(IAIContext context)
        {
            NonHumanPlayerContext nonHumanPlayerContext = (NonHumanPlayerContext)context;
            MapGrid grid = nonHumanPlayerContext.ComputerPlayer.mapGrid;
            MapGridCell[] cells = grid.cells;
            // Absolute values are never below float.MinValue, so the first cell always sets both
            // maxima.
            float maxThreat = float.MinValue;
            float maxGain = float.MinValue;
            for (var i = 0; i < cells.Length; i++)
            {
                var cell = cells[i];
                float absCellThreat = Mathf.Abs(cell.threat);
                float absCellGain = Mathf.Abs(cell.gain);
                if (absCellThreat > maxThreat)
                {
                    maxThreat = absCellThreat;
                }
                if (absCellGain > maxGain)
                {
                    maxGain = absCellGain;
                }
            }
            grid.absoluteMaxThreat = maxThreat;
            grid.absoluteMaxGain = maxGain;
        }
    }
}
