/*
 * Apex action that, when run, tells the computer player that no economy upgrade can be made.
 */
using Apex.AI;
using UnityEngine;

namespace Cult.AI
{
    public sealed class NoEconomyUpgradeCanBeMade: Apex.AI.ActionBase
    {
        public NoEconomyUpgradeCanBeMade()
        {
        }

        public override void Execute(IAIContext context)
        {
            var aiContext = (NonHumanPlayerContext) context;
            var computerPlayer = aiContext.ComputerPlayer;
            computerPlayer.NoEconomyUpgradeCanBeMade();
        }
    }
}
