/*
 * Apex action that picks the best dogma available for unlocking and buys it if the computer player
 * can afford it. Otherwise it fires the frequency rule for an unaffordable dogma. It does nothing
 * when the available list is empty.
 */
using Apex.AI;
using UnityEngine;

namespace Cult.AI
{
    public sealed class UnlockDogma : ActionWithOptions<Dogma.PossibleDogmas>
    {
        public UnlockDogma()
        {
        }

        public override void Execute(IAIContext context)
        {
            var computerPlayer = ((NonHumanPlayerContext) context).ComputerPlayer;
            var dogmasList = computerPlayer.DogmaManager.AvailableDogmasForUnlocking;
            var length = dogmasList.Count;
            if (length > 0)
            {
                var result = GetBest(context, dogmasList);
                if (computerPlayer.CanAffordDogma(result))
                {
                    computerPlayer.DogmaManager.BuyDogmaForAiPlayer(result);
                }
                else
                {
                    computerPlayer.TryInvokeFrequencyRule(EAIRule.AiCantAffordDogma);
                }
            }
        }
    }
}
