/*
 * Forwards a hacking-particles request to the parent PersonObject. The lookup is done lazily and
 * is retried on each call while none is found.
 */
using UnityEngine;

namespace Cult
{
    public class BuildingConquering : MonoBehaviour
    {
        private PersonObject pObj;

        public void SpawnParticles()
        {
            if (pObj == null)
            {
                pObj = GetComponentInParent<PersonObject>();
            }

            if(pObj != null)
            {
                pObj.SpawnHackingParticles();
            }
        }
    }
}
