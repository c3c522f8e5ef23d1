/*
 * Sets isInBerserk to makeUnkillable on each PersonObject in forWho, skipping other entries, and
 * only then runs the base activation.
 */
using UnityEngine;

namespace Cult
{
    public class MakeUnitUnkillableJob : Job
    {
        public bool makeUnkillable = true;

        public override void activate()
        {
            for (int i = 0; i < forWho.Length; i++)
            {
                PersonObject person = forWho[i] as PersonObject;
                if (person != null)
                {
                    person.isInBerserk = makeUnkillable;
                }
            }

            base.activate();
        }
    }
}
