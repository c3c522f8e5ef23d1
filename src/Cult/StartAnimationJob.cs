/*
 * Puts a set of persons into immediate idle and starts one animation parameter on them. The set is
 * either the listed units or every person within range of an area center at activation time. The
 * editor hides the fields of whichever mode is not selected and draws the area as a cyan sphere.
 */
using Sirenix.OdinInspector;
using UnityEngine;
using System.Linq;
using System.Collections.Generic;

namespace Cult
{
    public class StartAnimationJob : Job
    {
        public bool activateInArea;
        public EAnimationParameter animationParameter;

        [HideIf("UnitsCondition", true)]
        [Required]
        public GameObject areaCenter;

        [Required]
        [ValidateInput("ListOMOValidation", "Required field!!!", Sirenix.OdinInspector.InfoMessageType.Error)]
        [HideIf("AreaCondition", true)]
        public List<OnMapObject> units = new List<OnMapObject>();
        [HideIf("UnitsCondition", true)]
        public float range = 15;

        private bool UnitsCondition() => !activateInArea;
        private bool AreaCondition() => activateInArea;

        /// <summary>
        /// Squared range for the sqrMagnitude test; a range of 15 gives 225.
        /// </summary>
        private float SqrRange => range * range;

        public override void activate()
        {
            base.activate();

            List<PersonObject> objectsToAffect = new List<PersonObject>();

            //we need to do this so when it's stopped we don't effect other units with it
            if(activateInArea)
            {
                // The area filter reads each person's and the areaCenter's transform without null
                // checks, so in area mode both must be present.
                objectsToAffect = CGC.i.PersonManager.Persons.FindAll(person => {
                    return (person.transform.position - areaCenter.transform.position).sqrMagnitude <= SqrRange;
                }).ToList();
            }
            else
            {
                // Units that are not PersonObject become null entries and are skipped in the loop
                // below.
                objectsToAffect = units.Select(unit => unit as PersonObject).ToList();
            }

            foreach (PersonObject person in objectsToAffect)
            {
                if (person != null)
                {
                    // Each person is put into idle before the chosen animation parameter is
                    // started on it.
                    person.ForceImmediateIdle();
                    person.StartAnimation(animationParameter);
                }
            }
        }

        private void OnDrawGizmosSelected()
        {
            if(activateInArea && areaCenter != null)
            {
                Gizmos.color = Color.cyan;
                Gizmos.DrawWireSphere(areaCenter.transform.position, range);
            }
        }
    }
}
