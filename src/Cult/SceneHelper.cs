/*
 * Coroutine helpers around SceneManager for additive loading, unloading, lookup and choosing the
 * active scene. Each IEnumerator must be run by StartCoroutine or yielded from another coroutine.
 * The unload-all methods yield each nested UnloadAsync in turn, so scenes unload one after
 * another. Both Find methods search only the active scene's roots and return default(T) when
 * nothing matches.
 */
using System.Collections;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Cult
{
    public static class SceneHelper
    {
        #region Loading
        public static IEnumerator LoadSceneAsyncAndSetActive(string sceneName)
        {
            Debug.Log($"SceneHelper: Load scene: {sceneName}");
            // Loading is additive, so scenes that are already loaded stay loaded.
            AsyncOperation asyncLoad = SceneManager.LoadSceneAsync(sceneName, LoadSceneMode.Additive);
            // isDone is polled once at the end of each frame until loading finishes.
            while (!asyncLoad.isDone)
                yield return new WaitForEndOfFrame();
            Debug.Log($"SceneHelper: Scene: {sceneName} <b>LOADED</b>");

            //Set loaded scene as active scene so all new objects are instantiating to the loaded scene
            if (SceneManager.SetActiveScene(SceneManager.GetSceneByName(sceneName)))
            {
                Debug.Log($"SceneHelper: Scene: {sceneName} set as <b>ACTIVE</b>");
            }
            else
            {
                Debug.LogError($"SceneHelper: setting scene {sceneName} as active <b>FAILED</b>");
            }
        }
        #endregion

        #region Unloading
        /// <summary>
        /// The index refers to the scenes that are currently loaded, in SceneManager order.
        /// </summary>
        public static IEnumerator UnloadAsync(int index)
        {
            return UnloadAsync(SceneManager.GetSceneAt(index));
        }

        public static IEnumerator UnloadAsync(string sceneName)
        {
            return UnloadAsync(SceneManager.GetSceneByName(sceneName));
        }

        public static IEnumerator UnloadAsync(Scene scene)
        {
            // The name is read before unloading, so the final log still shows it.
            string sceneName = scene.name;
            Debug.Log($"SceneHelper: Unload scene: {sceneName}");
            AsyncOperation asyncLoad = SceneManager.UnloadSceneAsync(scene);
            while (!asyncLoad.isDone)
                yield return new WaitForEndOfFrame();
            Debug.Log($"SceneHelper: Scene: {sceneName} <b>UNLOADED</b>");
        }

        public static IEnumerator UnloadAllAsync(params string[] excludedScenes)
        {
            int sceneCount = SceneManager.sceneCount;

            // Runs from the highest index down, because each unload lowers sceneCount and shifts
            // later indexes. For example, with scenes A, B, C loaded and "B" excluded, C is
            // unloaded first and then A.
            for (int i = sceneCount-1; i >= 0 ; i--)
            {
                Scene scene = SceneManager.GetSceneAt(i);

                // Names must match exactly and case-sensitively; no exclusions means every loaded
                // scene is unloaded.
                bool found = excludedScenes.Any((excludedScene) => string.Equals(excludedScene, scene.name));

                if (!found)
                    yield return UnloadAsync(scene);
            }
        }

        public static IEnumerator UnloadAllInactive()
        {
            int sceneCount = SceneManager.sceneCount;
            // The active scene is captured once, before the loop, and is compared by Scene
            // equality.
            Scene activeScene = SceneManager.GetActiveScene();

            for (int i = sceneCount-1; i >=0 ; i--)
            {
                Scene scene = SceneManager.GetSceneAt(i);
                if (scene != activeScene)
                    yield return UnloadAsync(scene);
            }
        }
        #endregion


        #region Search
        /// <summary>
        /// Looks only at components on root objects themselves. It returns the match from the first
        /// root, in GetRootGameObjects order, that has a T.
        /// </summary>
        public static T FindRootObjectOfType<T>()
        {
            T result = default(T);
            Scene scene = SceneManager.GetActiveScene();
            GameObject[] roots = scene.GetRootGameObjects();
            foreach (GameObject root in roots)
            {
                T getted = root.GetComponent<T>();
                if (getted != null)
                {
                    result = getted;
                    break;
                }
            }
            return result;
        }

        /// <summary>
        /// For each root, the root's own components are checked first, then GetComponentInChildren,
        /// which covers the root and its active descendants. The search stops at the first root
        /// that gives a match.
        /// </summary>
        public static T FindObjectOfType<T>()
        {
            T result = default(T);
            Scene scene = SceneManager.GetActiveScene();
            GameObject[] roots = scene.GetRootGameObjects();
            foreach (GameObject root in roots)
            {
                T getted = root.GetComponent<T>();
                if (getted != null)
                {
                    result = getted;
                    break;
                }

                getted = root.GetComponentInChildren<T>();
                if (getted != null)
                {
                    result = getted;
                    break;
                }
            }
            return result;
        }

        #endregion

        #region Set
        public static void SetActiveScene(int index)
        {
            Scene scene = SceneManager.GetSceneAt(index);
            SceneManager.SetActiveScene(scene);
        }
        #endregion
    }
}
