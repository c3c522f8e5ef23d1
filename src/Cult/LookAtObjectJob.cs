/*
 * Forces a set of persons to turn toward a target object and can keep re-forcing that look every
 * frame. The set is either a hand-picked list or every person within range of an area center.
 * activate fixes the affected set once, so Update and StopForcingRotation both work on that same
 * set. StopForcingRotation, called from StopLookingAtObjectJob, ends the per-frame forcing and
 * releases the forced rotation on each person it captured.
 */
using Sirenix.OdinInspector;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Cult
{
    public class LookAtObjectJob : Job
    {
        public bool activateInArea;
        [Required]
        public GameObject lookAt;
        public bool continuousLooking;

        [HideIf("UnitsCondition", true)]
        [Required]
        public GameObject areaCenter;
        /// <summary>
        /// Set true on activate and false by StopForcingRotation; it gates the per-frame re-forcing
        /// in Update.
        /// </summary>
        private bool _stillForcing;

        [Required]
        [ValidateInput("ListOMOValidation", "Required field!!!", Sirenix.OdinInspector.InfoMessageType.Error)]
        [HideIf("AreaCondition", true)]
        public List<OnMapObject> units = new List<OnMapObject>();
        [HideIf("UnitsCondition", true)]
        public float range = 15;
        /// <summary>
        /// Persons captured at activation; entries can be null, because units that are not
        /// PersonObject cast to null.
        /// </summary>
        private List<PersonObject> objectsToAffect = new List<PersonObject>();

        private bool UnitsCondition() => !activateInArea;
        private bool AreaCondition() => activateInArea;

        /// <summary>
        /// Squared range, compared against sqrMagnitude so no square root is needed; a range of 15
        /// gives 225.
        /// </summary>
        private float SqrRange => range * range;

        public override void activate()
        { 
            base.activate();

            //we need to do this so when it's stopped we don't effect other units with it
            if (activateInArea)
            {
                if (areaCenter != null)
                {
                    // Only persons inside the range at this moment are captured. If areaCenter is
                    // null, the previous set is kept.
                    objectsToAffect = CGC.i.PersonManager.Persons.FindAll(person => {
                        return person != null && (person.transform.position - areaCenter.transform.position).sqrMagnitude <= SqrRange;
                    }).ToList();
                }
            }
            else
            {
                // Units that are not PersonObject become null entries here and are skipped by the
                // loops.
                objectsToAffect = units.Select(unit => unit as PersonObject).ToList();
            }

            _stillForcing = true;
            
            if(lookAt != null)
            {
                foreach (PersonObject person in objectsToAffect)
                {
                    if (person != null)
                    {
                        person.MovementCommander.SupremeForceLookAt(lookAt.transform.position);
                    }
                }
            }
        }

        /// <summary>
        /// The target position is read again each frame while continuous looking is on, so persons
        /// follow a target that moves.
        /// </summary>
        private void Update()
        {
            if(activated && continuousLooking && _stillForcing)
            {
                if(lookAt != null)
                {
                    foreach (PersonObject person in objectsToAffect)
                    {
                        if (person != null)
                        {
                            person.MovementCommander.SupremeForceLookAt(lookAt.transform.position);
                        }
                    }
                }
            }
        }

        internal void StopForcingRotation()
        {
            _stillForcing = false;

            foreach (PersonObject person in objectsToAffect)
            {
                if (person != null)
                {
                    person.MovementCommander.StopSupremeForcingRotation();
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
