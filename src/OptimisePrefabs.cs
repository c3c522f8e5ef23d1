/*
 * Applies render-cost settings across a prefab hierarchy. Skinned meshes stop updating off-screen
 * and lose dynamic occlusion, skinned motion vectors and light probes. Mesh renderers lose dynamic
 * occlusion. Every light's culling mask is limited to three layers. Operation runs these three
 * steps in that order on the same root.
 */
using Cult;
using UnityEngine;

[CreateAssetMenu(fileName = nameof(OptimisePrefabs) + GenericOperation.AssetExtension,
            menuName = ScriptableAssetHelper.ScriptableObjectPath + nameof(GenericOperation) + "/" + nameof(OptimisePrefabs))]
public class OptimisePrefabs : GenericOperation
{
    public bool cullUpdateTransforms;

    public override void Operation(GameObject gameObject)
    {
        SkinnedMeshRendererOptimisation(gameObject);
        MeshRendererOptimisation(gameObject);
        OnlyThreeLightLayers(gameObject);
    }

    private void SkinnedMeshRendererOptimisation(GameObject gameObject)
    {
        // includeInactive is left false, so skinned meshes under inactive children keep their
        // settings.
        var skinnedMeshRenderers = gameObject.GetComponentsInChildren<SkinnedMeshRenderer>();

        foreach (var skinnedMeshRenderer in skinnedMeshRenderers)
        {
            // With updateWhenOffscreen off, the renderer's bounds are not recomputed from the
            // bones while it is off-screen.
            skinnedMeshRenderer.updateWhenOffscreen = false;
            skinnedMeshRenderer.allowOcclusionWhenDynamic = false;
            skinnedMeshRenderer.skinnedMotionVectors = false;
            skinnedMeshRenderer.lightProbeUsage = UnityEngine.Rendering.LightProbeUsage.Off;
        }
    }

    private void MeshRendererOptimisation(GameObject gameObject)
    {
        var meshRenderers = gameObject.GetComponentsInChildren<MeshRenderer>();

        foreach (var meshRenderer in meshRenderers)
        {
            // Only dynamic occlusion is changed; shadows and materials are left as they are.
            meshRenderer.allowOcclusionWhenDynamic = false;
        }
    }

    private void AnimatorsOptimisation(GameObject gameObject)
    {
        var animators = gameObject.GetComponentsInChildren<Animator>();

        foreach (var animator in animators)
        {
            if (animator.runtimeAnimatorController == null)
            {
                GameObject.DestroyImmediate(animator, true);
            }
        }

        if (cullUpdateTransforms)
        {
            foreach (var animator in animators)
            {
                if (animator != null)
                    animator.cullingMode = AnimatorCullingMode.CullUpdateTransforms;
            }
        }
        else
        {
            foreach (var animator in animators)
            {
                if (animator != null)
                    animator.cullingMode = AnimatorCullingMode.CullCompletely;
            }
        }
    }

    private void OnlyThreeLightLayers(GameObject gameObject)
    {
        // 1 << 14 is 16384, 1 << 15 is 32768 and 1 << 0 is 1, so the mask is 49153. Each light
        // then affects only objects on layers 0, 14 and 15.
        int lightLayer = 1 << 14;
        int sunLayer = 1 << 15;
        int all = 1 << 0;
        int cullingMask = all | lightLayer | sunLayer;

        var lights = gameObject.GetComponentsInChildren<Light>();

        foreach (var light in lights)
        {
            // The same mask overwrites whatever mask each light had before, including lights on
            // the root itself.
            light.cullingMask = cullingMask;
        }
    }
}
