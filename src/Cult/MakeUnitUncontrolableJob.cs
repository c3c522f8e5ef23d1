/*
 * Sets controlIsBlocked to makeUncontrolable on each PersonObject in forWho, skipping other
 * entries, before running the base activation.
 */
using UnityEngine;

namespace Cult
{
    public class MakeUnitUncontrolableJob : Job
    {
        public bool makeUncontrolable = true;

        public override void activate()
        {
            for (int i = 0; i < forWho.Length; i++)
            {
                PersonObject person = forWho[i] as PersonObject;
                if (person != null)
                {
                    person.controlIsBlocked = makeUncontrolable;
                }
            }

            base.activate();
        }
    }
}
