/*
 * Runs the base check first. It then activates when the gate's openable flag equals
 * checkingIfOpenable and CGC.time minus the gate's triedToOpenTime is below 1.
 */
using Sirenix.OdinInspector;
using UnityEngine;

namespace Cult
{
    public class TryingOpeningGateTrigger : Trigger
    {
        [Required]
        public Gate checkingGate;

        public bool checkingIfOpenable;

        public override void activationCheck()
        {
            base.activationCheck();
            if (checkingGate != null)
            {
                if (checkingGate.openable == checkingIfOpenable && CGC.time-checkingGate.triedToOpenTime<1f)
                {
                    activate();
                }
            }
        }
    }
}
