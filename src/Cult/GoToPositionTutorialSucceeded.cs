/*
 * Works in two phases on the TutorialJob component of convertTutorial. First it latches
 * canBeActivated when that job is activated; on later checks it calls activateNext() once the
 * tutorial reports completed.
 */
using Sirenix.OdinInspector;
using UnityEngine;

namespace Cult
{
    public class GoToPositionTutorialSucceeded : Trigger
    {
        bool canBeActivated;
        [Required]
        public GameObject convertTutorial;

        public override void activationCheck()
        {
            if (!canBeActivated)
            {
                if (convertTutorial != null && convertTutorial.GetComponent<TutorialJob>().activated)
                {
                    // Because of the latch, completion is first looked at on the call after
                    // activation was seen, never on the same call.
                    canBeActivated = true;
                }
            }
            else
            {
                if (convertTutorial != null && convertTutorial.GetComponent<TutorialJob>().tutorialCompleted)
                {
                    activateNext();
                }
            }
        }
    }
}
