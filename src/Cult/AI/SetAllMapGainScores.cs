/*
 * Scores every cell of the computer player's map grid with this action's scorers and stores each
 * score as the cell's gain. It then recomputes each cell's gain-to-threat ratio from that gain and
 * the cell's current threat.
 */
using Apex.AI;
using Apex.Serialization;
using Apex.Utilities;

namespace Cult.AI
{
    public sealed class SetAllMapGainScores : ActionWithOptions<MapGridCell>
    {
        public override void Execute(IAIContext context)
        {
            NonHumanPlayerContext nonHumanPlayerContext = (NonHumanPlayerContext)context;

            MapGridCell[] cells = nonHumanPlayerContext.ComputerPlayer.mapGrid.cells;

            var scored = ListBufferPool.GetBuffer<ScoredOption<MapGridCell>>(cells.Length);
            GetAllScores(nonHumanPlayerContext, cells, scored);
            var count = scored.Count;

            for (var i = 0; i < count; i++)
            {
                var s = scored[i];
                s.option.gain = s.score;

                // Cells with a threat under 3 get a ratio of 0 instead of a division by a small
                // value; for example, a gain of 12 with a threat of 4 gives 3.
                if (s.option.threat >= 3)
                {
                    s.option.gainToThreatRatio = s.option.gain / s.option.threat;
                }
                else
                {
                    s.option.gainToThreatRatio = 0;
                }
            }

            ListBufferPool.ReturnBuffer(scored);
        }
    }
}
