/*
 * Periodically converts neutral persons inside its trigger toward the caster's cult. Those within
 * distanceToConvert of the caster get a conversion attempt and are set to stand. Those farther
 * away are ordered to move to the caster's position. The class is marked Obsolete.
 */
using System;
using UnityEngine;

namespace Cult
{
    [Obsolete]
    public class ConvertStandingAreaEffect : AreaEffect
    {
        public float distanceToConvert = 10;

        void Update()
        {
            // Runs at most once every howOftenToDo seconds.
            if (CGC.time - lasttime < howOftenToDo)
            {
                return;
            }
            lasttime = CGC.time;
            // Drops destroyed entries and any that are no longer neutral, so converted units stop
            // being processed.
            _objectsToAffect.RemoveAll(x => x == null || x.Cult != Cult.NeutralCult());
            foreach (OnMapObject objectToAffect in _objectsToAffect)
            {
                var personObject = objectToAffect.GetComponent<PersonObject>();
                // Squared comparison: the default of 10 allows a squared distance of up to 100.
                if ((personObject.transform.position - _caster.transform.position).sqrMagnitude <= distanceToConvert * distanceToConvert)
                {
                    // The power is truncated: 7.9 becomes 7.
                    int power = (int) _power;
                    personObject.TryConvert(_caster.Cult, power, _caster);
                    if (!(personObject.person.ActiveStrategy is StandStrategy))
                        personObject.person.ActiveStrategy = new StandStrategy(personObject.person);
                }
                else
                {
                    personObject.person.OrderStrategy = new MoveToPositionStrategy(personObject.person, _caster.transform.position, -1f);
                }
            }
        }

        private void OnTriggerEnter(Collider other)
        {
            if (other.GetComponent<PersonObject>() != null && other.GetComponent<PersonObject>().Cult == Cult.NeutralCult())
            {
                _objectsToAffect.Add(other.GetComponent<PersonObject>());
            }
        }
    }
}
