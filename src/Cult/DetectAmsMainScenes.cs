/*
 * Registers a scene operation under the GenericSceneOperation asset menu. Its SceneOperation body
 * is empty, so running it leaves the scene unchanged.
 */
using UnityEngine;

namespace Cult
{
    [CreateAssetMenu(fileName = nameof(DetectAmsMainScenes) + GenericSceneOperation.AssetExtension,
        menuName = ScriptableAssetHelper.ScriptableObjectPath + nameof(GenericSceneOperation) + "/" + nameof(DetectAmsMainScenes))]
    public class DetectAmsMainScenes : GenericSceneOperation
    {
        public override void SceneOperation()
        {

        }
    }
}
