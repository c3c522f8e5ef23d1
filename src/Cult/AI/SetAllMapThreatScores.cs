/*
 * Scores every grid cell with this action's scorers and stores the result either as the cell's
 * force, when countForceNotThreat is set, or as its threat. In threat mode, the player's list of
 * threatened cells is cleared first and rebuilt from the cells scoring above 50, so it holds only
 * this run's cells.
 */
using Apex.AI;
using Apex.Serialization;
using Apex.Utilities;

namespace Cult.AI
{
    public sealed class SetAllMapThreatScores : ActionWithOptions<MapGridCell>
    {
        [ApexSerialization] public bool countForceNotThreat;
        
        public override void Execute(IAIContext context)
        {
            NonHumanPlayerContext nonHumanPlayerContext = (NonHumanPlayerContext)context;

            MapGridCell[] cells = nonHumanPlayerContext.ComputerPlayer.mapGrid.cells;

            var scored = ListBufferPool.GetBuffer<ScoredOption<MapGridCell>>(cells.Length);
            GetAllScores(nonHumanPlayerContext, cells, scored);
            var count = scored.Count;

            if (countForceNotThreat)
            {
                for (var i = 0; i < count; i++)
                {
                    var s = scored[i];
                    s.option.force = s.score;
                }
            }
            else
            {
                nonHumanPlayerContext.ComputerPlayer.ClearCellsWithThreat();
                for (var i = 0; i < count; i++)
                {
                    var s = scored[i];
                    var score = s.score;
                    var optionCell = s.option;
                    optionCell.threat = score;
                    // A score of exactly 50 does not qualify, while 50.5 does.
                    if (score > 50)
                    {
                        nonHumanPlayerContext.ComputerPlayer.AddToCellsWithThreat(optionCell);
                    }
                }
            }

            // The pooled buffer is returned only after the last read of its entries.
            ListBufferPool.ReturnBuffer(scored);
        }
    }
}
