/*
 * Completes when someone stands within activationRange of this quest's own position.
 * onlyForOnePersonType takes priority and checks the one person found at Start. Otherwise
 * onlyForProphet checks the local prophet, and if neither flag is set, any local believer counts.
 */
using System.ComponentModel.Design;
using Cult;
using UnityEngine;

namespace Cult
{
    public class RangeQuest : Quest
    {
        public bool onlyForProphet = true;
        public bool onlyForOnePersonType;
        public EPersonType type;
        private PersonObject person;
        public float activationRange = 20;

        void Start()
        {
            base.Start();
            // Takes the first person of the type present when Start runs. Later ones aren't picked
            // up, and if none is found the one-type mode can't complete.
            person = CGC.i.PersonManager.Persons.Find(x => x.PersonType == type);
        }

        /// <summary>
        /// Distances are compared squared, so the default 20 becomes 400.
        /// </summary>
        private float SqrActivationRange => activationRange * activationRange;

        public override bool IsRealized()
        {
            if (onlyForOnePersonType)
            {
                if (person != null)
                {
                    if ((person.transform.position - transform.position).sqrMagnitude < SqrActivationRange)
                    {
                        return true;
                    }
                }
            }
            else if(onlyForProphet)
            {
                if (CGC.i.PlayersControler.localPlayer.prophet != null && (CGC.i.PlayersControler.localPlayer.prophet.transform.position - transform.position).sqrMagnitude < SqrActivationRange)
                {
                    return true;
                }
            }
            else
            {
                // This loop's variable hides the person field.
                foreach (var person in CGC.i.PlayersControler.localPlayer.Cult.belivers)
                {
                    if (person != null)
                    {
                        if ((person.transform.position - transform.position).sqrMagnitude < SqrActivationRange)
                        {
                            return true;
                        }
                    }
                }
            }

            return false;
        }

        private void OnDrawGizmosSelected()
        {
            Gizmos.color = Color.blue;
            Gizmos.DrawWireSphere(transform.position, activationRange);
        }
    }
}
