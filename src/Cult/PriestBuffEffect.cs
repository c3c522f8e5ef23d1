/*
 * Area effect that applies a configured list of modifiers to allies of its person while they are
 * inside the trigger, and stops those modifiers on exit or destruction. Each modifier type is read
 * from the Modifier component on the listed prefabs. When the person is a priest, an effect circle
 * is shown only while that priest is in the local player's selected squad.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Cult
{
    public class PriestBuffEffect : AreaEffect
    {
        /// <summary>
        /// The person whose relations decide who is buffed and whose selection drives the circle.
        /// </summary>
        private PersonObject _pObj;
        public List<GameObject> modifiersToAsign;
        public GameObject effectCircle;
        public override void OnAreaEffectDestroy()
        {
            base.OnAreaEffectDestroy();

            foreach (var objectToAffect in _objectsToAffect)
            {
                var personObject = objectToAffect as PersonObject;

                if (personObject != null && personObject.IsDead() == false)
                {
                    foreach(var modifier in modifiersToAsign)
                    {
                        personObject.StopModifier(modifier.GetComponent<Modifier>().modifierType);
                    }
                }
            }
        }

        private void Update()
        {
           
            if (_pObj != null && _pObj.PersonType == EPersonType.Priest)
            {
                if (CGC.i.PlayersControler.localPlayer.SelectedSquad.Contains(_pObj))
                {
                    effectCircle.SetActive(true);
                }
                else
                {
                    effectCircle.SetActive(false);
                }
            }
        }

        private void OnTriggerEnter(Collider other)
        {
            if (other.GetComponent<PersonObject>() != null)
            {
                _objectsToAffect.Add(other.GetComponent<OnMapObject>());

                // Relation is a flag set, so the ALLY bit is tested with a bitwise and; every
                // person entering is tracked, allied or not.
                if (other.GetComponent<PersonObject>() != null && (other.GetComponent<PersonObject>().GetRelation(_pObj) & CultObject.CultRelation.ALLY) != 0)
                {
                    foreach (var modifier in modifiersToAsign)
                    {
                        other.GetComponent<PersonObject>().StartModifier(modifier.GetComponent<Modifier>().modifierType);
                    }
                }
                
            }
        }

        private void OnTriggerExit(Collider other)
        {
            // Stops every listed modifier type on any tracked person, including tracked non-allies
            // who never received them.
            if (other.GetComponent<PersonObject>() != null && _objectsToAffect.Contains(other.GetComponent<OnMapObject>()))
            {
                foreach (var modifier in modifiersToAsign)
                {
                    other.GetComponent<PersonObject>().StopModifier(modifier.GetComponent<Modifier>().modifierType);
                }
                _objectsToAffect.Remove(other.GetComponent<OnMapObject>());
            }
        }
    }
}
