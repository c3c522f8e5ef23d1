/*
 * Places the father and his car at their target positions by setting their transforms directly,
 * then lets triggerToActivate fire by setting canBeActivated. The job completes first, and the
 * setup runs only when all five references are set.
 */
using Sirenix.OdinInspector;
using UnityEngine;

namespace Cult
{
    public class FatherArrivesJob : Job
    {
        [Required]
        public FatherArrivedTrigger triggerToActivate;
        [Required]
        public OnMapObject fatherObject;
        [Required]
        public GameObject carObject;
        [Required]
        public GameObject fatherTargetPosition;
        [Required]
        public GameObject carTargetPosition;

        public override void activate()
        {
            base.activate();
            if (fatherObject != null && carObject != null && fatherTargetPosition != null && carTargetPosition != null && triggerToActivate != null)
            {
                fatherObject.transform.position = fatherTargetPosition.transform.position;
                carObject.transform.position = carTargetPosition.transform.position;
                triggerToActivate.canBeActivated = true;
            }
            
        }
    }
}
