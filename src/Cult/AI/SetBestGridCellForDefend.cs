/*
 * Lets the computer player pick the best defence cell for a squad from this action's scored cell
 * options. The action stores that cell on the squad and orders an attack toward its center.
 */
using Apex.AI;

namespace Cult.AI
{
    public class SetBestGridCellForDefend : ActionWithOptions<MapGridCell>
    {
        public override void Execute(IAIContext context)
        {
            var squadContext = ((AiSquadContext)context);
            var computerPlayer = squadContext.ComputerPlayer;
            var mapGridCell = computerPlayer.ExecuteGetBestOnDefenceCells(GetBest, squadContext);
            var aiSquad = squadContext.AiSquad;
            // When no cell is returned, this action changes nothing on the squad.
            if (mapGridCell != null)
            {
                aiSquad.desiredDefenceCell = mapGridCell;
                aiSquad.OrderAttackToPosition(mapGridCell.center);
            }
        }
    }
}
