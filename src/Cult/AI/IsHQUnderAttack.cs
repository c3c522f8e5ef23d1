/*
 * Returns the score when the AI's headquarters is under attack. If not is set, it returns the
 * score when the headquarters is not under attack.
 */
using Apex.AI;
using Apex.Serialization;
using UnityEngine;

namespace Cult.AI
{
    public sealed class IsHQUnderAttack : ContextualScorerBase
    {
        #region Variables

        [ApexSerialization(defaultValue = false), FriendlyName("Not", "Inverse.")]
        public bool not;

        #endregion

        #region Scorer

        public override float Score(IAIContext context)
        {
            var ai = ((NonHumanPlayerContext) context).ComputerPlayer;
            // A missing computer player is treated as not under attack.
            if (ai != null && ai.IsHqUnderAttack)
            {
                return not ? 0 : score;
            }

            return not ? score : 0;
        }

        #endregion
    }
}
