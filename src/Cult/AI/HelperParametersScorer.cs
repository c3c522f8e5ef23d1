/*
 * Turns one of the AI's precomputed threat values, around its own HQ or the enemy HQ, into a score
 * multiplied by a factor. The values are read straight from the computer player, so the score
 * reflects whatever that player last calculated. For example, a value of 0.5 with a factor of 2
 * gives 1.
 */
using System;
using Apex.AI;
using Apex.Serialization;
using UnityEngine;
using UnityEngine.UI;

namespace Cult.AI
{
    public class HelperParametersScorer : ContextualScorerBase
    {
        #region Variables

        [ApexSerialization] public EHelperParameterType helperParameterType;
        [ApexSerialization] public float factor = 1;
        
        #endregion

        #region Scorer

        public override float Score(IAIContext context)
        {
            var computerPlayerContext = (NonHumanPlayerContext) context;

            switch (helperParameterType)
            {
                case EHelperParameterType.threatingHQ:
                    return computerPlayerContext.ComputerPlayer.threatingHQScore * factor;
                case EHelperParameterType.threatingEnemyHQ:
                    return computerPlayerContext.ComputerPlayer.threatingEnemyHQScore * factor;
                default:
                    // Any enum value without a case throws, so a new member needs a case here.
                    throw new ArgumentOutOfRangeException();
            }
        }

        #endregion

        public enum EHelperParameterType
        {
            threatingHQ,
            threatingEnemyHQ,
        }
    }
}
