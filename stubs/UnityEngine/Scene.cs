// Plain stand-in for UnityEngine.SceneManagement (part of the engine this project's scripts run in): a scene is a named set of root objects built by a builder the host registers, loaded single or additive.
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single = 0,
        Additive = 1
    }

    internal sealed class SceneData
    {
        private static int s_NextHandle;

        internal readonly int m_Handle = ++s_NextHandle;
        internal string m_Name;
        internal int m_BuildIndex = -1;
        internal bool m_Loaded;
        internal readonly List<GameObject> m_Roots = new List<GameObject>();
    }

    public struct Scene
    {
        private readonly SceneData m_Data;

        internal Scene(SceneData data)
        {
            m_Data = data;
        }

        internal SceneData Data
        {
            get { return m_Data; }
        }

        public int handle
        {
            get { return m_Data != null ? m_Data.m_Handle : 0; }
        }

        public string name
        {
            get { return m_Data != null ? m_Data.m_Name : null; }
        }

        public string path
        {
            // The path is built from the name under a fixed Assets/Scenes folder, unlike Unity,
            // which gives the path where the scene asset is actually saved.
            get { return m_Data != null ? "Assets/Scenes/" + m_Data.m_Name + ".unity" : null; }
        }

        public int buildIndex
        {
            get { return m_Data != null ? m_Data.m_BuildIndex : -1; }
        }

        public bool isLoaded
        {
            get { return m_Data != null && m_Data.m_Loaded; }
        }

        public bool IsValid()
        {
            return m_Data != null;
        }

        public GameObject[] GetRootGameObjects()
        {
            List<GameObject> list = new List<GameObject>();
            GetRootGameObjects(list);
            return list.ToArray();
        }

        public void GetRootGameObjects(List<GameObject> rootGameObjects)
        {
            rootGameObjects.Clear();
            if (m_Data != null && m_Data.m_Loaded)
            {
                foreach (GameObject go in m_Data.m_Roots)
                {
                    if (go != null)
                    {
                        rootGameObjects.Add(go);
                    }
                }
            }
        }

        public static bool operator ==(Scene a, Scene b)
        {
            return a.m_Data == b.m_Data;
        }

        public static bool operator !=(Scene a, Scene b)
        {
            return a.m_Data != b.m_Data;
        }

        public override bool Equals(object other)
        {
            return other is Scene && ((Scene)other).m_Data == m_Data;
        }

        public override int GetHashCode()
        {
            return handle;
        }
    }

    public static class SceneManager
    {
        private sealed class Registration
        {
            public string Name;
            public int BuildIndex;
            public Action Build;
        }

        private static readonly List<Registration> s_Registered = new List<Registration>();
        private static readonly List<SceneData> s_Loaded = new List<SceneData>();
        private static SceneData s_Active;
        private static SceneData s_DontDestroy;
        private static SceneData s_Building;

        public static event UnityEngine.Events.UnityAction<Scene, LoadSceneMode> sceneLoaded;

        public static event UnityEngine.Events.UnityAction<Scene> sceneUnloaded;

        public static event UnityEngine.Events.UnityAction<Scene, Scene> activeSceneChanged;

        // ---- host API ----

        public static void RegisterScene(string name, Action build)
        {
            RegisterScene(name, -1, build);
        }

        public static void RegisterScene(string name, int buildIndex, Action build)
        {
            s_Registered.RemoveAll(r => r.Name == name);
            s_Registered.Add(new Registration { Name = name, BuildIndex = buildIndex, Build = build });
        }

        // ---- internals used by the object model ----

        internal static SceneData SceneForNewObjects()
        {
            if (s_Building != null)
            {
                return s_Building;
            }
            if (s_Active == null)
            {
                s_Active = new SceneData { m_Name = "Untitled", m_BuildIndex = -1, m_Loaded = true };
                s_Loaded.Add(s_Active);
            }
            return s_Active;
        }

        internal static IEnumerable<SceneData> LoadedScenes()
        {
            SceneForNewObjects();
            foreach (SceneData s in s_Loaded.ToArray())
            {
                yield return s;
            }
            if (s_DontDestroy != null)
            {
                yield return s_DontDestroy;
            }
        }

        internal static void MoveToDontDestroy(GameObject go)
        {
            if (go.m_IsAsset)
            {
                return;
            }
            if (s_DontDestroy == null)
            {
                s_DontDestroy = new SceneData { m_Name = "DontDestroyOnLoad", m_BuildIndex = -1, m_Loaded = true };
            }
            if (go.m_Scene == s_DontDestroy)
            {
                return;
            }
            EngineLoop.RemoveRoot(go);
            go.m_Scene = s_DontDestroy;
            s_DontDestroy.m_Roots.Add(go);
        }

        internal static void ResetInternal()
        {
            s_Loaded.Clear();
            s_Active = null;
            s_DontDestroy = null;
            s_Building = null;
            sceneLoaded = null;
            sceneUnloaded = null;
            activeSceneChanged = null;
        }

        // ---- queries ----

        public static int sceneCount
        {
            get
            {
                SceneForNewObjects();
                return s_Loaded.Count;
            }
        }

        public static int sceneCountInBuildSettings
        {
            get
            {
                int count = 0;
                foreach (Registration r in s_Registered)
                {
                    if (r.BuildIndex >= 0)
                    {
                        count = Math.Max(count, r.BuildIndex + 1);
                    }
                }
                return count;
            }
        }

        public static Scene GetActiveScene()
        {
            return new Scene(SceneForNewObjects());
        }

        public static bool SetActiveScene(Scene scene)
        {
            SceneData data = scene.Data;
            if (data == null || !data.m_Loaded || data == s_DontDestroy)
            {
                return false;
            }
            SceneData old = s_Active;
            s_Active = data;
            if (old != data && activeSceneChanged != null)
            {
                activeSceneChanged(new Scene(old), scene);
            }
            return true;
        }

        public static Scene GetSceneAt(int index)
        {
            SceneForNewObjects();
            return new Scene(s_Loaded[index]);
        }

        public static Scene GetSceneByName(string name)
        {
            foreach (SceneData s in s_Loaded)
            {
                if (SameName(s.m_Name, name))
                {
                    return new Scene(s);
                }
            }
            return default(Scene);
        }

        public static Scene GetSceneByBuildIndex(int buildIndex)
        {
            foreach (SceneData s in s_Loaded)
            {
                if (s.m_BuildIndex == buildIndex && buildIndex >= 0)
                {
                    return new Scene(s);
                }
            }
            return default(Scene);
        }

        // Scene names are matched as the engine matches them: by name or path, ignoring case.
        private static bool SameName(string sceneName, string name)
        {
            return name != null && (string.Equals(sceneName, name, System.StringComparison.OrdinalIgnoreCase)
                || string.Equals(sceneName, System.IO.Path.GetFileNameWithoutExtension(name), System.StringComparison.OrdinalIgnoreCase));
        }

        // ---- loading ----

        private static Registration Find(string name, int buildIndex)
        {
            foreach (Registration r in s_Registered)
            {
                if (name != null ? SameName(r.Name, name) : r.BuildIndex == buildIndex)
                {
                    return r;
                }
            }
            Debug.LogError("Scene '" + (name ?? buildIndex.ToString()) + "' couldn't be loaded because it has not been added to the build settings.");
            return null;
        }

        public static void LoadScene(string sceneName)
        {
            LoadScene(sceneName, LoadSceneMode.Single);
        }

        public static void LoadScene(string sceneName, LoadSceneMode mode)
        {
            Registration r = Find(sceneName, -1);
            if (r != null)
            {
                EngineLoop.RunAtEndOfFrame(() => DoLoad(r, mode));
            }
        }

        public static void LoadScene(int sceneBuildIndex)
        {
            LoadScene(sceneBuildIndex, LoadSceneMode.Single);
        }

        public static void LoadScene(int sceneBuildIndex, LoadSceneMode mode)
        {
            Registration r = Find(null, sceneBuildIndex);
            if (r != null)
            {
                EngineLoop.RunAtEndOfFrame(() => DoLoad(r, mode));
            }
        }

        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            return LoadSceneAsync(sceneName, LoadSceneMode.Single);
        }

        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
        {
            return QueueLoad(Find(sceneName, -1), mode);
        }

        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex)
        {
            return LoadSceneAsync(sceneBuildIndex, LoadSceneMode.Single);
        }

        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex, LoadSceneMode mode)
        {
            return QueueLoad(Find(null, sceneBuildIndex), mode);
        }

        private static AsyncOperation QueueLoad(Registration r, LoadSceneMode mode)
        {
            if (r == null)
            {
                return null;
            }
            AsyncOperation op = new AsyncOperation();
            op.m_Activate = () => DoLoad(r, mode);
            EngineLoop.AddAsync(op);
            return op;
        }

        private static void DoLoad(Registration r, LoadSceneMode mode)
        {
            if (mode == LoadSceneMode.Single)
            {
                foreach (SceneData s in s_Loaded.ToArray())
                {
                    Unload(s);
                }
                s_Active = null;
            }
            SceneData scene = new SceneData { m_Name = r.Name, m_BuildIndex = r.BuildIndex, m_Loaded = true };
            s_Loaded.Add(scene);
            SceneData oldActive = s_Active;
            if (mode == LoadSceneMode.Single)
            {
                s_Active = scene;
                Time.LevelLoaded();
            }
            SceneData outer = s_Building;
            s_Building = scene;
            EngineLoop.Suspend();
            try
            {
                if (r.Build != null)
                {
                    r.Build();
                }
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
            finally
            {
                s_Building = outer;
                EngineLoop.Resume();
            }
            if (sceneLoaded != null)
            {
                sceneLoaded(new Scene(scene), mode);
            }
            if (mode == LoadSceneMode.Single && activeSceneChanged != null)
            {
                activeSceneChanged(new Scene(oldActive), new Scene(scene));
            }
        }

        private static void Unload(SceneData s)
        {
            foreach (GameObject go in s.m_Roots.ToArray())
            {
                EngineLoop.DestroyNow(go);
            }
            s.m_Roots.Clear();
            s.m_Loaded = false;
            s_Loaded.Remove(s);
            if (s_Active == s)
            {
                s_Active = s_Loaded.Count > 0 ? s_Loaded[0] : null;
            }
            if (sceneUnloaded != null)
            {
                sceneUnloaded(new Scene(s));
            }
        }

        public static AsyncOperation UnloadSceneAsync(string sceneName)
        {
            return UnloadSceneAsync(GetSceneByName(sceneName));
        }

        public static AsyncOperation UnloadSceneAsync(int sceneBuildIndex)
        {
            return UnloadSceneAsync(GetSceneByBuildIndex(sceneBuildIndex));
        }

        public static AsyncOperation UnloadSceneAsync(Scene scene)
        {
            SceneData data = scene.Data;
            if (data == null || !data.m_Loaded || s_Loaded.Count <= 1)
            {
                Debug.LogError("Unloading the last loaded scene or an invalid scene is not supported.");
                return null;
            }
            AsyncOperation op = new AsyncOperation();
            op.m_Activate = () =>
            {
                if (data.m_Loaded)
                {
                    SceneData old = s_Active;
                    Unload(data);
                    if (old == data && activeSceneChanged != null)
                    {
                        activeSceneChanged(new Scene(old), new Scene(s_Active));
                    }
                }
            };
            EngineLoop.AddAsync(op);
            return op;
        }
    }
}
