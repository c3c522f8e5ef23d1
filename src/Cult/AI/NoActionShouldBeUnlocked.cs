/*
 * Apex action that, when run, tells the computer player that no action should be unlocked.
 */
using Apex.AI;
using Apex.Serialization;
using UnityEngine;

namespace Cult.AI
{
    public sealed class NoActionShouldBeUnlocked : Apex.AI.ActionBase
    {
        public NoActionShouldBeUnlocked()
        {
        }

        public override void Execute(IAIContext context)
        {
            var aiContext = (NonHumanPlayerContext) context;
            var computerPlayer = aiContext.ComputerPlayer;
            computerPlayer.NoActionShouldBeUnlocked();
        }
    }
}
