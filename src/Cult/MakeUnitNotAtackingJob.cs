/*
 * For each PersonObject in forWho, sets a Talk order interaction when makeNotAtacking is true, or
 * clears it otherwise. Entries that are not persons are skipped, and the base activation runs only
 * after the changes.
 */
using UnityEngine;

namespace Cult
{
    public class MakeUnitNotAtackingJob : Job
    {
        public bool makeNotAtacking = true;

        public override void activate()
        {
            for (int i = 0; i < forWho.Length; i++)
            {
                PersonObject person = forWho[i] as PersonObject;
                if (person != null)
                {
                    if (makeNotAtacking)
                        person.person.OrderInteraction = new Talk(person.person);
                    else
                        person.person.OrderInteraction = null;
                }
            }

            base.activate();
        }
    }
}
