/*
 * Activates on any check once the public canBeCheckedAlready flag has been set.
 */
using UnityEngine;

namespace Cult
{
    public class UnitsCreatedTrigger : Trigger
    {
        public bool canBeCheckedAlready;
        
        public override void activationCheck()
        {
            if (canBeCheckedAlready)
            {
                activate();
            }
        }
    }
}
