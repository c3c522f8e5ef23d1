/*
 * Base for asset-backed operations that act on whole scenes, plus the shared asset extension.
 */
using UnityEngine;

namespace Cult
{
    public abstract class GenericSceneOperation : ScriptableObject
    {
        public const string AssetExtension = ".asset";
        public abstract void SceneOperation();
    }
}
