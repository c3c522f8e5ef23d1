/*
 * Holds a lightning placement object and a parent PersonObject reference; Activate has an empty
 * body.
 */
using Cult;
using UnityEngine;
namespace Cult
{
    public class ProphetsLightningActivator : MonoBehaviour
    {
        public GameObject placeForLightning;
        public void Activate()
        {
            
        }

        internal PersonObject parentPObj;
    }
}
