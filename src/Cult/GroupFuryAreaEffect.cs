/*
 * Area effect that gives allies of the caster the GodIsWithUs modifier while they are inside its
 * trigger. Allies who enter get the modifier for the effect's Duration and are tracked in the
 * shared affected list. Leaving the trigger, or disabling or destroying the effect, stops the
 * modifier on the tracked people.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Cult
{
    public class GroupFuryAreaEffect : AreaEffect
    {
        public override void OnAreaEffectDestroy()
        {
            base.OnAreaEffectDestroy();
            for (int i = 0; i < _objectsToAffect.Count; ++i)
            {
                // Dead people are skipped on destroy, so the modifier is stopped only on those
                // still alive.
                if (_objectsToAffect[i] != null && _objectsToAffect[i].IsDead() == false)
                {
                    (_objectsToAffect[i] as PersonObject).StopModifier(ModifierDescriptor.EModifierType.GodIsWithUs);
                }
            }
        }

        private void OnTriggerEnter(Collider other)
        {
            PersonObject pChar = other.GetComponent<PersonObject>();

            if (pChar != null && pChar.IsAllyTo(_caster))
            {
                AddAffectedObject(pChar);
                pChar.StartModifier(ModifierDescriptor.EModifierType.GodIsWithUs, Duration);
            }
        }

        private void OnTriggerExit(Collider other)
        {
            PersonObject pChar = other.GetComponent<PersonObject>();

            if (pChar != null && _objectsToAffect.Contains(pChar))
            {
                pChar.StopModifier(ModifierDescriptor.EModifierType.GodIsWithUs);
                RemoveAffectedObject(pChar);
            }
        }

        private void OnDisable()
        {
            // Iterates backwards because each pass removes the entry, which keeps the earlier
            // indices valid.
            for (int i = _objectsToAffect.Count - 1; i >= 0; --i)
            {
                PersonObject person = _objectsToAffect[i] as PersonObject;
                if (person != null)
                {
                    person.StopModifier(ModifierDescriptor.EModifierType.GodIsWithUs);
                }
                _objectsToAffect.Remove(person);
            }
        }
    }
}
