/*
 * Activates when any local believer has lastTimePunished above 0.1. It stops at the first match
 * and skips null entries.
 */
using UnityEngine;

namespace Cult
{
    public class LosingFaithTrigger : Trigger
    {
        public override void activationCheck()
        {
            foreach (var unit in CGC.i.PlayersControler.localPlayer.Cult.belivers)
            {
                if(unit!=null && unit.lastTimePunished > 0.1f)
                {
                    activate();
                    break;
                }
            }
        }
    }
}
