/*
 * Makes the listed units look neutral by setting the Cult of each non-null entry in forWho to the
 * neutral cult, after completing the job.
 */
using Sirenix.OdinInspector;
using UnityEngine;

namespace Cult
{
    public class HideIdentityJob : Job
    {
        public override void activate()
        {
            base.activate();
            for (int i = 0; i < forWho.Length; i++)
            {
                if (forWho[i] != null)
                {
                    forWho[i].Cult = Cult.NeutralCult();
                }
            }
        }

    }
}
