/*
 * Activates runJob once for each period in which the heretic, which must be a PersonObject, has
 * lastReceivedDmgTime below 5. lockedNow serves as the latch.
 */
using Sirenix.OdinInspector;
using UnityEngine;

namespace Cult
{
    public class HereticGotHurtTrigger : Trigger
    {
        [Required]
        public HereticRunsJob runJob;
        [Required]
        public OnMapObject heretic;
        bool lockedNow;

        public override void activationCheck()
        {
            PersonObject person = heretic as PersonObject;

            // lockedNow stays set while the value is under 5, so repeated checks do not reactivate
            // the job. It clears once the value reaches 5 or the heretic is not a PersonObject.
            if (person != null && person.lastReceivedDmgTime < 5f)
            {
                if (lockedNow)
                {
                    return;
                }

                lockedNow = true;

                if (runJob != null)
                {
                    runJob.activate();
                }
            }
            else
            {
                lockedNow = false;
            }
        }
    }
}
