/*
 * Activates on every check while canBeActivated is true. The flag is public and is never set in
 * this class.
 */
using UnityEngine;

namespace Cult
{
    public class TwoMinutesLeftTrigger : Trigger
    {
        public bool canBeActivated;
        
        public override void activationCheck()
        {
            if (canBeActivated)
            {
                activate();
            }
        }
    }
}
