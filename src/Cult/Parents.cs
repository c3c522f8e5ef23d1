/*
 * Registers itself in CGC.i.parents during Awake and then, in Start, hands itself to the pool
 * manager as the holder of default parent transforms.
 */
using UnityEngine;

namespace Cult
{
    public class Parents : MonoBehaviour
    {
        public Transform leanPoolsParent, spawnParent, instantiateParent,effectsHandlersParent;

        void Awake()
        {
            instantiateParent = null;
            spawnParent = null;
            instantiateParent = null;
            effectsHandlersParent = null;

            CGC.i.parents = this;
        }

        void Start()
        {
            CGC.i.poolManager.InitializeDefaultParent(this);
        }
    }
}
