/*
 * Registers this component in CGC.i's apexDeactivator field on Awake.
 */
using UnityEngine;

namespace Cult
{
    public class ApexDeactivator : MonoBehaviour
    {
        private void Awake()
        {
            CGC.i.apexDeactivator = this;
        }
    }
}
