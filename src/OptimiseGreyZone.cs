/*
 * Turns off shadow casting and receiving on each active MeshRenderer in the loaded scenes, and
 * marks each active GameObject static. Both arrays are collected before any change is made.
 * Inactive objects are not found, so they keep their settings.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "OptimiseGreyZones" + Cult.GenericSceneOperation.AssetExtension,
        menuName = Cult.ScriptableAssetHelper.ScriptableObjectPath + nameof(Cult.GenericSceneOperation) + "/" + "OptimiseGreyZones")]
public class OptimiseGreyZone : Cult.GenericSceneOperation
{
    public override void SceneOperation()
    {
        MeshRenderer[] renderers = FindObjectsOfType<MeshRenderer>();
        GameObject[] objects = FindObjectsOfType<GameObject>();
        foreach (var renderer in renderers)
        {
            renderer.shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;
            renderer.receiveShadows = false;
        }
        foreach (var gameObject in objects)
        {
            gameObject.isStatic = true;
        }
    }
}
