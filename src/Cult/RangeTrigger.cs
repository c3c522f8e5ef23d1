/*
 * Base range check shared by several triggers: it activates when a chosen unit comes within
 * activationRange of this object. Exactly one mode runs per check, in this order: a single person
 * of a given type, the local prophet, local believers while the prophet is away, and finally any
 * local believer. Units with a hidden identity count only when includeHiddenUnits is set. When
 * attachedAmbushJob is set, the unit that caused the activation becomes its target.
 */
using UnityEngine;

namespace Cult
{
    public class RangeTrigger : Trigger
    {
        /// <summary>
        /// Radius in world units used by every mode and drawn as a red gizmo.
        /// NoExplosivesNearMonumentRangeTrigger and notProphetButSomebodyElseInRangeTrigger read it
        /// too.
        /// </summary>
        public float activationRange = 20f;
        public bool onlyIfProphetsNotAround;
        public AmbushJob attachedAmbushJob;
        public bool onlyForOnePersonType = false;
        public EPersonType type;
        public bool includeHiddenUnits;

        /// <summary>
        /// Defaults to true, so the believer modes run only when this is cleared and
        /// onlyForOnePersonType is off.
        /// </summary>
        public bool onlyForProphet = true;
        PersonObject person;

        // Metody

        private void Start()
        {
            // Caches the first person of the given type at start. activationCheck repeats the
            // lookup while this person is missing.
            if (onlyForOnePersonType)
            {
                person = CGC.i.PersonManager.Persons.Find((x) => { return x.PersonType == type; });
            }
        }

        public override void activationCheck()
        {
            if (onlyForOnePersonType)
            {
                // A person that is hidden when includeHiddenUnits is off also goes to the else
                // branch. That branch repeats the lookup, which can return the same person again.
                if (person != null && (!person.HasHiddenIdentity || includeHiddenUnits))
                {
                    if ((person.transform.position - transform.position).magnitude < activationRange)
                    {
                        activate();
                    }
                }
                else
                {
                    person = CGC.i.PersonManager.Persons.Find((x) => { return x.PersonType == type; });
                }
                return;
            }
            if (onlyForProphet)
            {
                var prophet = CGC.i.PlayersControler.localPlayer.prophet;

                if (prophet != null)
                {
                    if ((prophet.transform.position - transform.position).magnitude < activationRange)
                    {
                        if (attachedAmbushJob != null) attachedAmbushJob.target = CGC.i.PlayersControler.localPlayer.prophet.gameObject;
                        activate();
                    }
                }
                return;
            }
            if (onlyIfProphetsNotAround)
            {
                // Believers are checked only when there is no prophet or the prophet is farther
                // than activationRange. With the prophet exactly at that distance, nothing is
                // checked.
                if (CGC.i.PlayersControler.localPlayer.prophet == null || (CGC.i.PlayersControler.localPlayer.prophet.transform.position - transform.position).magnitude > activationRange)
                {
                    var bs = CGC.i.PlayersControler.localPlayer.Cult.belivers;
                    // Squared distances avoid a square root per unit. For example, a range of 20
                    // compares sqrMagnitude against 400.
                    var sqrActivationRange = activationRange * activationRange;

                    foreach (var unit in bs)
                    {
                        if (!unit.HasHiddenIdentity || includeHiddenUnits)
                        {
                            if ((unit.transform.position - transform.position).sqrMagnitude < sqrActivationRange)
                            {
                                if (attachedAmbushJob != null) attachedAmbushJob.target = unit.gameObject;
                                activate();
                                break;
                            }
                        }
                    }
                }
                return;
            }
            else
            {
                var bs = CGC.i.PlayersControler.localPlayer.Cult.belivers;
                var sqrActivationRange = activationRange * activationRange;

                foreach (var unit in bs)
                {
                    if (!unit.HasHiddenIdentity || includeHiddenUnits)
                    {
                        if ((unit.transform.position - transform.position).sqrMagnitude < sqrActivationRange)
                        {
                            if (attachedAmbushJob != null) attachedAmbushJob.target = unit.gameObject;
                            activate();
                            break;
                        }
                    }
                }
                return;
            }
        }

        private void OnDrawGizmosSelected()
        {
            Gizmos.color = new Color(1, 0, 0, 1f);
            Gizmos.DrawWireSphere(transform.position, activationRange);
        }
    }
}
