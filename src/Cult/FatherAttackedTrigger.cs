/*
 * Gates the inherited unit-attacked check, which runs only while the referenced haveToBeInactive
 * trigger exists and has not been activated.
 */
using Sirenix.OdinInspector;
using UnityEngine;


namespace Cult
{
    public class FatherAttackedTrigger : UnitAttackedTrigger
    {
        [Required]
        public Trigger haveToBeInactive;

        public override void activationCheck()
        {
            if (haveToBeInactive != null && !haveToBeInactive.activated)
            {
                base.activationCheck();
            }
        }
    }
}
