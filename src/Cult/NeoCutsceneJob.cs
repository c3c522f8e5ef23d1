/*
 * Sends the neo person walking to the corpse's position and starts its EarningMoney animation,
 * then runs the base activation. A neo that is not a PersonObject is skipped.
 */
using UnityEngine;
using Sirenix.OdinInspector;

namespace Cult
{
    public class NeoCutsceneJob : Job
    {
        [Required]
        public OnMapObject neo;
        [Required]
        public GameObject corpse;

        public override void activate()
        {
            PersonObject person = neo as PersonObject;
            if (person != null)
            {
                person.MovementCommander.NewDestination(corpse.transform.position);
                person.StartAnimation(EAnimationParameter.EarningMoney);
            }

            base.activate();
        }
    }
}
