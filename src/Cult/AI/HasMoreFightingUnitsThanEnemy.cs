/*
 * Gives the maximum score when the AI has more fighting units than a threshold and also more than
 * the enemy fighting units it has observed. Otherwise it returns zero.
 */
using Apex.AI;
using Apex.Serialization;
using UnityEngine;

namespace Cult.AI
{
    public sealed class HasMoreFightingUnitsThanEnemy : ContextualScorerBase
    {
        #region Variables

        [ApexSerialization] public float maxScore = 100;
        [ApexSerialization] public float threshold = 5;

        #endregion
        #region Scorer

        public override float Score(IAIContext context)
        {
            var computerPlayerContext = (NonHumanPlayerContext) context;

            if (computerPlayerContext.ComputerPlayer.Cult.FightingUnits > threshold &&
                HasMoreFightUnits(computerPlayerContext.ComputerPlayer, CGC.i.PlayersControler.localPlayer))
            {
                return maxScore;
            }

            return 0;
        }
        #endregion
        #region HelperMethods

        /// <summary>
        /// The comparison uses observations, so unseen enemy units are not counted. For example, 8
        /// own units against 6 observed enemies passes, and with a threshold of 5 Score returns
        /// maxScore.
        /// </summary>
        private bool HasMoreFightUnits(ComputerPlayer comp, Player enemy)
        {
            var observationsCount = comp.FightingEnemyUnitObservations.Count;
            var fightingUnits = comp.Cult.FightingUnits;
            var hasMoreFightUnits = observationsCount < fightingUnits;
            return hasMoreFightUnits;
        }

        #endregion
    }
}
