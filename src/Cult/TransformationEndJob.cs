/*
 * On activation, stops the transformation animation on the referenced object if it is a person;
 * other object types are left alone.
 */
using Sirenix.OdinInspector;
using UnityEngine;

namespace Cult
{
    public class TransformationEndJob : Job
    {
        [Required] public OnMapObject eljon;

        public override void activate()
        {
            base.activate();
            var person = eljon as PersonObject;
            if (person != null)
            {
                person.StopAnimation(EAnimationParameter.Transformation);
            }
        }
    }
}
