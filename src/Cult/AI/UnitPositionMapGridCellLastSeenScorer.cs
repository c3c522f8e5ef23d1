/*
 * Option scorer that rates a position by its map-grid cell's lastSeen value relative to the time
 * since the level loaded. When reversed, which is the default, a lower ratio scores higher.
 */
using Apex.AI;
using Apex.Serialization;
using UnityEngine;

namespace Cult.AI
{
    public sealed class UnitPositionMapGridCellLastSeenScorer : OptionScorerBase<Vector3>
    {
        [ApexSerialization]
        public float maxScore = 100f;

        [ApexSerialization(defaultValue = true)]
        public bool reversed = true;

        public override float Score(IAIContext context, Vector3 option)
        {
            PersonContext personContext = (PersonContext)context;
            ComputerPlayer computerPlayer = personContext.ComputerPlayer;
            var mapGridCell = computerPlayer.mapGrid.GetMapGridCellFromPosition(option, personContext.Transform);
            // For example, a lastSeen of 30 at 120 seconds gives 0.25. This scores 75 when
            // reversed and 25 otherwise.
            float lastSeen = mapGridCell.lastSeen / Time.timeSinceLevelLoad;
            return maxScore * (reversed ? 1f - lastSeen : lastSeen);
        }
    }
}
