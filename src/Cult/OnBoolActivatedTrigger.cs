/*
 * Activates on each check while the public toActivate flag is true.
 */
using UnityEngine;

namespace Cult
{
    public class OnBoolActivatedTrigger : Trigger
    {
        public bool toActivate;
        
        public override void activationCheck()
        {
            if (toActivate)
                activate();
        }
    }
}
