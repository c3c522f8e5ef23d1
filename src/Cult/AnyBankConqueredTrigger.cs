/*
 * Activates once the linked job is activated and the local player's cult owns at least one
 * building of type Mine, checked on each poll interval.
 */
using Sirenix.OdinInspector;
using UnityEngine;

namespace Cult
{
    public class AnyBankConqueredTrigger : Trigger
    {
        [Required] public Job whatNeedsToBeActivated;
        public override void activationCheck()
        {
            if(whatNeedsToBeActivated!=null && whatNeedsToBeActivated.activated)
            {
                if (CGC.i.PlayersControler.localPlayer.Cult.buildings.Exists(x => x is Mine))
                {
                    activate();
                }
            }
        }
    }

}
