/*
 * Activates once the referenced splash window job has been activated and reports that it is
 * closed. A null job never activates.
 */
using Sirenix.OdinInspector;
using UnityEngine;

namespace Cult
{
    public class TutorialSplashWindowClosedTrigger : Trigger
    {
        [Required]
        public ShowTutorialSplashWindowJob splashWindowJob;

        public override void activationCheck()
        {
            if (splashWindowJob!=null)
            {
                 if(splashWindowJob.activated && splashWindowJob.closed)
                {
                    activate();
                }
            }
        }
    }
}
