/*
 * Picks the best cell of the computer player's map grid using the attached option scorers. When
 * that cell's counter-attack factor exceeds the threshold, the squads are asked to counter-attack
 * it.
 */
using Apex.AI;
using Apex.Serialization;
using UnityEngine;
using Random = System.Random;
using RNG = UnityEngine.Random;

namespace Cult.AI
{
    public class CounterAttackOnBestCell: ActionWithOptions<MapGridCell>
    {
        [ApexSerialization]
        private float _scoreThreshold;

        private GameMechanicsParameters.AIParameters _aiParameters;

        public CounterAttackOnBestCell()
        {
        }

        /// <summary>
        /// Fetched from GameFlowController on first use, then cached.
        /// </summary>
        private GameMechanicsParameters.AIParameters AiParameters =>
            _aiParameters ??= GameFlowController.i.GameMechanicsParameters.aiParameters;

        public override void Execute(IAIContext context)
        {
            var aiContext = (ComputerPlayerContext) context;
            var computerPlayer = aiContext.ComputerPlayer;
            
            var cells = computerPlayer.mapGrid.cells;
            var cell = GetBest(context, cells);
            
            var counterAttackScore = cell.CounterAttackFactor();
            if (counterAttackScore > _scoreThreshold)
            {
                // The allowed re-target distance grows with the cell's gain; for example, a gain
                // of 10, a modifier of 0.5 and a base threshold of 20 give 25.
                var retargetDistanceThreshold = cell.gain * AiParameters.reTargetCounterAttackGainAdditionModifier +
                                                AiParameters.reTargetCounterAttackDistanceThreshold;
                computerPlayer.aiSquads.TryToCounterAttack(cell, retargetDistanceThreshold);
            }
        }
    }
}
