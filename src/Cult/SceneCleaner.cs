/*
 * Strips a scene down to static, unlit render geometry. CleanScene visits each root in turn and
 * destroys the GameObjects that hold lights, then every MonoBehaviour, Collider, ParticleSystem
 * and Animator component. It then marks the root static and, for each renderer, either deletes
 * Default-layer objects or turns off shadows and dynamic occlusion, optionally swapping materials.
 * A last pass deletes objects left with no children and no Renderer. The two instance fields only
 * hold inspector values; the static method takes its own parameters.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Cult
{
    public class SceneCleaner : MonoBehaviour
    {
        public Material lowDetailMat;
        public bool changeMaterials;

        public static void CleanScene(
            Scene scene,
            Material lowDetailMat,
            bool changeMaterials,
            bool destroyDefaultLayers = true
            )
        {
            // The root array is captured once. Roots destroyed later stay in it as destroyed
            // objects that compare equal to null, which is why the null checks below are needed.
            GameObject[] rootObjects = scene.GetRootGameObjects();

            // clear unnecessary components
            for (int i = 0; i < rootObjects.Length; i++)
            {
                Light[] lights = rootObjects[i].GetComponentsInChildren<Light>();
                int lightsCount = lights.Length;
                // Destroying a light's whole GameObject also removes its children. When the light
                // sits on the root, the root itself goes too.
                for (int k = lightsCount - 1; k >= 0; k--)
                    DestroyImmediate(lights[k].gameObject);

                if (rootObjects[i] == null)
                    continue;

                MonoBehaviour[] monoBehaviours = rootObjects[i].GetComponentsInChildren<MonoBehaviour>();
                // lightsCount is reused as the length of each component array in turn.
                lightsCount = monoBehaviours.Length;
                // Destroying MonoBehaviours in the hierarchy includes a SceneCleaner component if
                // one is present.
                for (int k = lightsCount - 1; k >= 0; k--)
                    DestroyImmediate(monoBehaviours[k]);

                Collider[] colliders = rootObjects[i].GetComponentsInChildren<Collider>();
                lightsCount = colliders.Length;
                for (int k = lightsCount - 1; k >= 0; k--)
                    DestroyImmediate(colliders[k]);

                ParticleSystem[] particles = rootObjects[i].GetComponentsInChildren<ParticleSystem>();
                lightsCount = particles.Length;
                for (int k = lightsCount - 1; k >= 0; k--)
                    DestroyImmediate(particles[k]);
                
                Animator[] animators = rootObjects[i].GetComponentsInChildren<Animator>();
                lightsCount = animators.Length;
                for (int k = lightsCount - 1; k >= 0; k--)
                    DestroyImmediate(animators[k]);

                if (rootObjects[i] == null)
                    continue;
                // Only the root's static flag is set here; its children keep their own flags.
                rootObjects[i].isStatic = true;
                Renderer[] componentsInChildren = rootObjects[i].GetComponentsInChildren<Renderer>();
                lightsCount = componentsInChildren.Length;
                for (int jj = 0; jj < lightsCount; jj++)
                {
                    if (componentsInChildren[jj] != null)
                    {
                        // The Default layer is index 0. Renderers on any other layer are kept, but
                        // they lose shadow casting, shadow receiving and dynamic occlusion.
                        if (componentsInChildren[jj].gameObject.layer == LayerMask.NameToLayer("Default"))
                        {
                            // When destroyDefaultLayers is false, Default-layer renderers are left
                            // exactly as they were.
                            if (destroyDefaultLayers)
                                DestroyImmediate(componentsInChildren[jj].gameObject);
                        }
                        else
                        {
                            componentsInChildren[jj].shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;
                            componentsInChildren[jj].receiveShadows = false;
                            componentsInChildren[jj].allowOcclusionWhenDynamic = false;
                        }
                    }
                }

                if (changeMaterials)
                {
                    // This loop reuses the renderer array gathered before the deletions. Entries
                    // destroyed above compare equal to null and are skipped. Layers 9, 12, 13 and
                    // 15 keep their materials.
                    for (int jj = 0; jj < lightsCount; jj++)
                    {
                        if (componentsInChildren[jj] != null &&
                            componentsInChildren[jj].gameObject.layer != 9 &&
                            componentsInChildren[jj].gameObject.layer != 12 &&
                            componentsInChildren[jj].gameObject.layer != 13 &&
                            componentsInChildren[jj].gameObject.layer != 15)
                        {
                            // The new array keeps the renderer's slot count. For example, a
                            // renderer with three sub-materials ends up with lowDetailMat in all
                            // three slots.
                            Material[] materials = new Material[componentsInChildren[jj].materials.Length];
                            for (int k = 0; k < materials.Length; k++)
                                materials[k] = lowDetailMat;
                            componentsInChildren[jj].materials = materials;
                        }
                    }
                }
            }

            // destroy empty gos
            for (int i = 0; i < rootObjects.Length; i++)
            {
                // A root destroyed earlier is skipped. Cleanup can also remove a root itself if it
                // ends with no children and no Renderer.
                if (rootObjects[i] != null)
                    removeEmptyObjects(rootObjects[i].transform);
            }
        }

        /// <summary>
        /// Works in post-order, handling children first. A parent whose children were all deleted
        /// is therefore checked with childCount 0 and removed too, unless it has a Renderer. The
        /// loop iterates backwards so that destroying a child does not shift the indexes still to
        /// be visited.
        /// </summary>
        static void removeEmptyObjects(Transform t)
        {
            for (int i = t.childCount - 1; i >= 0; i--)
            {
                removeEmptyObjects(t.GetChild(i));
            }

            if (t.childCount == 0 && t.GetComponent<Renderer>() == null)
            {
                DestroyImmediate(t.gameObject);
            }
        }
    }
}
