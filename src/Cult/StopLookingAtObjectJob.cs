/*
 * After the base activation, tells the linked LookAtObjectJob to stop forcing rotation on the
 * persons it captured.
 */
using Sirenix.OdinInspector;

namespace Cult
{
    public class StopLookingAtObjectJob: Job
    {
        [Required]
        public LookAtObjectJob lookAtObjectJob;

        public override void activate()
        {
            base.activate();
            if(lookAtObjectJob != null)
            {
                lookAtObjectJob.StopForcingRotation();
            }
        }
    }
}
