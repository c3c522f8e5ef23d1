/*
 * Unlocks selection of one unit by clearing forceLockedSelection; this only has an effect when
 * forUnit is a PersonObject, and any other map object is left unchanged.
 */
using UnityEngine;
using Sirenix.OdinInspector;

namespace Cult
{
    public class EnableSelectabilityJob : Job
    {
        [Required]
        public OnMapObject forUnit;

        public override void activate()
        {
            base.activate();
            PersonObject personObject = forUnit as PersonObject;
            if (personObject != null)
            {
                personObject.forceLockedSelection = false;
            }
        }

        

    }
}
