/*
 * Clears the target of every person within radius of an area center and despawns that person's
 * effects, skipping persons in the exception list. The editor draws the same radius as a green
 * sphere.
 */
using System.Collections.Generic;
using UnityEngine;
using Sirenix.OdinInspector;

namespace Cult
{
    public class ResetTargetsJob : Job
    {
        [Required]
        public GameObject areaCenter;

        public float radius;
        public List<OnMapObject> exceptionsList = new List<OnMapObject>();

        private float? _sqrRadius;
        /// <summary>
        /// The squared radius is computed on first use and cached, so later changes to radius do
        /// not affect the check. For example, a radius of 10 caches 100.
        /// </summary>
        private float SqrRadius => _sqrRadius ?? (_sqrRadius = radius * radius).Value;

        public override void activate()
        {
            base.activate();

            List<PersonObject> persons = CGC.i.PersonManager.Persons;

            if (areaCenter != null)
            {
                foreach (PersonObject person in persons)
                {
                    if (person != null)
                    {

                        // An empty exception list short-circuits the Contains lookup.
                        if (exceptionsList.Count == 0 || !exceptionsList.Contains(person))
                        {
                            if ((person.transform.position - areaCenter.transform.position).sqrMagnitude <= SqrRadius)
                            {
                                person.Target = null;
                                
                                person.DespawnMyEffects();
                            }
                        }
                    }
                }
            }
        }

        private void OnDrawGizmosSelected()
        {
            if (areaCenter != null)
            {
                Gizmos.color = Color.green;
                Gizmos.DrawWireSphere(areaCenter.transform.position, radius);
            }
        }
    }
}
