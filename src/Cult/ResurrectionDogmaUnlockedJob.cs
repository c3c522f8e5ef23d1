/*
 * Moves on to the next job only when the linked conditional job reports checkedAlready. The base
 * activation is not called here, so otherwise nothing happens.
 */
using Sirenix.OdinInspector;
using UnityEngine;

namespace Cult
{
    public class ResurrectionDogmaUnlockedJob : Job
    {
        [Required]
        public IsDogmaUnlockedJob conditionalJob;

        public override void activate()
        {
            if(conditionalJob != null)
            {
                if(conditionalJob.checkedAlready)
                {
                    activateNext();
                }
            }
        }
    }
}
