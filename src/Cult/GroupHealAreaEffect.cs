/*
 * Area effect that heals each caster ally once, by the effect power truncated to an int, when it
 * first enters the trigger.
 */
using UnityEngine;

namespace Cult
{
    public class GroupHealAreaEffect : AreaEffect
    {
        private void OnTriggerEnter(Collider other)
        {
            // The affected list keeps a re-entering object from being healed again.
            if (other.GetComponent<OnMapObject>() != null && !_objectsToAffect.Contains(other.GetComponent<OnMapObject>()))
            {
                _objectsToAffect.Add(other.GetComponent<OnMapObject>());

                PersonObject person = other.GetComponent<PersonObject>();

                if (person != null && person.IsAllyTo(_caster))
                {
                    person.GetHealth((int)_power);
                }
            }
        }

        private void OnTriggerExit(Collider other)
        {
        }
    }
}
