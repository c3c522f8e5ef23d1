/*
 * Registers a scene operation under the GenericSceneOperation asset menu. Its SceneOperation body
 * is empty, so running it leaves the scene unchanged.
 */
namespace Cult
{
    [UnityEngine.CreateAssetMenu(fileName = nameof(GenerateMissionsSetups) + GenericSceneOperation.AssetExtension,
            menuName = ScriptableAssetHelper.ScriptableObjectPath + nameof(GenericSceneOperation) + "/" + nameof(GenerateMissionsSetups))]
    public class GenerateMissionsSetups : GenericSceneOperation
    {
        public override void SceneOperation()
        {

        }
    }
}
