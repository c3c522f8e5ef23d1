/*
 * Stops the movement of every person within areaRadius of this object's position, using squared
 * distances. The editor draws that radius as a yellow sphere.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Cult
{
    public class StopUnitsInAreaJob : Job
    {
        public float areaRadius = 40;

        public override void activate()
        {
            base.activate();

            List<PersonObject> persons = CGC.i.PersonManager.Persons;

            foreach (PersonObject person in persons)
            {
                if (person != null)
                {
                    // Example: a radius of 40 compares against 1600, so a person 39 units away
                    // stops and one 41 units away does not.
                    if ((person.gameObject.transform.position - transform.position).sqrMagnitude <= areaRadius * areaRadius)
                    {
                        person.MovementCommander.Stop();
                    }
                }
            }
        }

        private void OnDrawGizmosSelected()
        {
            Gizmos.color = Color.yellow;
            Gizmos.DrawWireSphere(transform.position, areaRadius);
        }
    }
}
