/*
 * Base for asset-backed operations that act on one given GameObject, plus the shared asset
 * extension.
 */
using UnityEngine;

namespace Cult
{
    public abstract class GenericOperation : ScriptableObject
    {
        public const string AssetExtension = ".asset";
        public abstract void Operation(GameObject gameObject);
    }
}
