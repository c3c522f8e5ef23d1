/*
 * Scene operation created from the asset menu; SceneOperation forwards to the static
 * FindMissingMaterialsOnScenes method.
 */
using UnityEngine;
using Cult;

[CreateAssetMenu(fileName = "FindObjectsWithMissingMaterials.asset", menuName = "ScriptableObject/GenericSceneOperation/FindObjectsWithMissingMaterials")]
public class FindObjectsWithMissingMaterials : GenericSceneOperation
{
    public override void SceneOperation()
    {
        FindMissingMaterialsOnScenes();
    }

    static void FindMissingMaterialsOnScenes()
    {
    }
}
