// Plain stand-in for the CodingJar Advanced Multi-Scene component (CodingJar.MultiScene.AmsMultiSceneSetup): a scene's list of
// companion scenes, loaded additively by name through the SceneManager when the component wakes up.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace CodingJar.MultiScene
{
    public class AmsMultiSceneSetup : MonoBehaviour
    {
        [Serializable]
        public class SceneEntry
        {
            public enum LoadMethod
            {
                Additive,
                AdditiveAsync,
                DontLoad,
            }

            public string sceneName;
            // Whether the scene is opened alongside this one in the editor.
            public bool loadInEditor = true;
            // How the scene is loaded at run time.
            public LoadMethod loadMethod = LoadMethod.Additive;
        }

        [SerializeField]
        protected List<SceneEntry> _sceneSetup = new List<SceneEntry>();

        protected virtual void Awake()
        {
            LoadSceneSetupAtRuntime();
        }

        // Loads every entry whose load method asks for a run-time load.
        protected virtual void LoadSceneSetupAtRuntime()
        {
            foreach (SceneEntry entry in new List<SceneEntry>(_sceneSetup))
            {
                if (entry.loadMethod != SceneEntry.LoadMethod.DontLoad)
                {
                    LoadEntryAtRuntime(entry);
                }
            }
        }

        // Loads the entry's scene additively, unless it is already loaded.
        protected void LoadEntryAtRuntime(SceneEntry entry)
        {
            if (string.IsNullOrEmpty(entry.sceneName) || SceneManager.GetSceneByName(entry.sceneName).isLoaded)
            {
                return;
            }
            if (entry.loadMethod == SceneEntry.LoadMethod.AdditiveAsync)
            {
                SceneManager.LoadSceneAsync(entry.sceneName, LoadSceneMode.Additive);
            }
            else
            {
                SceneManager.LoadScene(entry.sceneName, LoadSceneMode.Additive);
            }
        }
    }
}
