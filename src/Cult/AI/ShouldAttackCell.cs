/*
 * Collects into the squad's minCells the threatened cells that are weak enough for the squad to
 * attack. It scores on whether any such cells exist, and _not inverts the result.
 */
using Apex.AI;
using Apex.Serialization;
using UnityEngine;

namespace Cult.AI
{
    public class ShouldAttackCell : ContextualScorerBase
    {
        #region Variables

        [ApexSerialization] private bool _not;

        #endregion
        #region Scorer

        public override float Score(IAIContext context)
        {
            var computerPlayerContext = (NonHumanPlayerContext) context;
            var comp = computerPlayerContext.ComputerPlayer;
            var squad = computerPlayerContext.AiSquad;
            var attackToute = comp.AiDifficulty.AttackEnemyPercent/100f;
            var cells = comp.CellsWithThreat;
            // The squad's threat is scaled by the difficulty's attack percent. At 50 percent, a
            // squad threat of 20 allows cells with threat under 40.
            var globalThreatOnCell = squad.CurrentThreat / attackToute;
            // The list is cleared on each run so cells from an earlier check do not remain.
            squad.minCells.Clear();
            foreach (var cell in cells)
            {
                var threatOnCell = cell.threat;
                if (threatOnCell < globalThreatOnCell)
                {
                    squad.minCells.Add(cell);
                }
            }

            var result = squad.minCells.Count > 0;
            if (_not)
            {
                result = !result;
            }

            return result ? score : 0;
        }
        #endregion
    }
}
