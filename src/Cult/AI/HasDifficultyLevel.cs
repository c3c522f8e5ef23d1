/*
 * Returns score when the computer player's difficulty equals the configured difficulty and zero
 * otherwise. not swaps the outcomes, and a null player always scores zero.
 */
using Apex.AI;
using Apex.Serialization;
using UnityEngine;

namespace Cult.AI
{
    public sealed class HasDifficultyLevel : ContextualScorerBase
    {
        [ApexSerialization]
        public ComputerPlayer.EDifficulty difficulty;

        [ApexSerialization]
        public bool not;

        public override float Score(IAIContext context)
        {
            var helperContext = ((NonHumanPlayerContext)context);
         
            var computerPlayer = helperContext.ComputerPlayer;

            if (computerPlayer != null)
            {
                // The enum values are compared through the player's AiDifficulty settings object.
                if (difficulty == computerPlayer.AiDifficulty.difficulty)
                {
                    return not ? 0 : score;
                }

                return not ? score : 0;
            }

            return 0;
        }
    }
}
