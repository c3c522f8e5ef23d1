/*
 * Scores high once the network scene reports the game launched and a computer player exists.
 * Unless _aiDoesntHaveToBeInitialized is set, that player's AI must also be initialized. _not
 * swaps the outcomes.
 */
using Apex.AI;
using Apex.Serialization;
using UnityEngine;

namespace Cult.AI
{
    public sealed class GameStarted : ContextualScorerBase
    {
        [ApexSerialization] private bool _not;
        [ApexSerialization] private bool _aiDoesntHaveToBeInitialized;

        public override float Score(IAIContext context)
        {
            var helperContext = ((NonHumanPlayerContext) context);
            var computerPlayer = helperContext.ComputerPlayer;
            // The null check comes before AiInitialized, so a missing player short-circuits
            // instead of throwing.
            var shouldBeHigh = CGC.i.NetworkSceneLauncher.gameLaunched &&
                               computerPlayer != null &&
                               (_aiDoesntHaveToBeInitialized || computerPlayer.AiInitialized);


            if (shouldBeHigh)
            {
                return _not ? 0 : score;
            }

            return _not ? score : 0;
        }
    }
}
