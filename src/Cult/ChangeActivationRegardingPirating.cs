/*
 * At startup, sets this object active or inactive to match activation, but only when the
 * pirate-version check equals useWhenPirateVersion; otherwise the object is left untouched.
 */
using UnityEngine;

namespace Cult
{
    public class ChangeActivationRegardingPirating : MonoBehaviour
    {
        public bool useWhenPirateVersion;
        public bool activation;
        void Start()
        {
            if (GameFlowController.i.pirateVersionController.IsPirateVersion() == useWhenPirateVersion)
            {
                this.gameObject.SetActive(activation);
            }
        }
    }
}
