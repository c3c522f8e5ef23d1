/*
 * After the base activation, starts the Transformation animation on the eljon person and plays the
 * matching sound at its position. An eljon that is not a PersonObject is skipped.
 */
using UnityEngine;
using Sirenix.OdinInspector;

namespace Cult
{
    public class StartTransformationJob : Job
    {
        [Required]
        public OnMapObject eljon;

        public override void activate()
        {
            base.activate();

            PersonObject person = eljon as PersonObject;
            if (person != null)
            {
                person.StartAnimation(EAnimationParameter.Transformation);
                AudioController.AudioSfxProphetTransformation(person.transform.position);
            }
        }
    }
}
