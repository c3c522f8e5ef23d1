/*
 * Base for asset-backed operations that receive one GameObject to change, plus the shared asset
 * extension.
 */
using UnityEngine;

namespace Cult
{
    public abstract class GenericOperationOnChildren : ScriptableObject
    {
        public const string AssetExtension = ".asset";
        public abstract void Operation(GameObject objectToChange);
    }
}
