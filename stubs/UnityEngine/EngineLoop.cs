// Plain stand-in for the engine's player loop (part of the engine this project's scripts run in): registries of objects, lifecycle messages, coroutines, Invoke, deferred Destroy, renderers' visibility messages, one frame per Step.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class EngineLoop
    {
        // ---- public API for the host and tests ----

        public static float FrameStep = 1f / 30f;

        public static bool QuitRequested { get; private set; }

        public static bool InFrame { get; private set; }

        public static event Action BeforeUpdate;

        public static event Action AfterFixedUpdate;

        public static event Action AfterFrame;

        public static event Action FrameEnded;

        public static event Action ResetHooks;

        public static void Step()
        {
            RunFrame();
        }

        public static void Step(int frames)
        {
            for (int i = 0; i < frames && !QuitRequested; i++)
            {
                RunFrame();
            }
        }

        public static void RunFor(float gameSeconds)
        {
            float end = Time.time + gameSeconds;
            float unscaledEnd = Time.unscaledTime + gameSeconds;
            while (!QuitRequested)
            {
                if (Time.timeScale > 0f ? Time.time >= end - 1e-5f : Time.unscaledTime >= unscaledEnd - 1e-5f)
                {
                    break;
                }
                RunFrame();
            }
        }

        // Creates a GameObject that is an asset (a prefab): in no scene, never active, no messages; Instantiate gives live copies.
        public static GameObject NewAsset(string name)
        {
            s_CreatingAsset++;
            try
            {
                return new GameObject(name);
            }
            finally
            {
                s_CreatingAsset--;
            }
        }

        public static void Reset()
        {
            List<GameObject> roots = new List<GameObject>();
            foreach (GameObject go in s_GameObjects)
            {
                if (go.m_Transform.m_Parent == null)
                {
                    roots.Add(go);
                }
            }
            roots.Sort((a, b) => b.GetInstanceID().CompareTo(a.GetInstanceID()));
            foreach (GameObject go in roots)
            {
                DestroyNow(go);
            }
            s_GameObjects.Clear();
            s_Scripts.Clear();
            s_ScriptableObjects.Clear();
            s_PendingStart.Clear();
            s_Coroutines.Clear();
            s_Invokes.Clear();
            s_DelayedDestroys.Clear();
            s_PendingRefresh.Clear();
            s_PendingRefreshSet.Clear();
            s_AsyncOps.Clear();
            s_EndOfFrameActions.Clear();
            s_Seen.Clear();
            s_Suspend = 0;
            s_CreatingAsset = 0;
            QuitRequested = false;
            InFrame = false;
            Time.ResetInternal();
            SceneManager.ResetInternal();
            Resources.ResetInternal();
            ReloadScriptStatics();
            Raise(ResetHooks);
        }

        // Entering play mode reloads the scripts in the engine, so their static fields start afresh. The runtime runs a
        // type's static initializer once, so the first reset runs them all and notes the values they gave; each later
        // reset puts those values back (a collection empty then is emptied again, or made anew). A collection or object
        // that was not empty then is put back as the same instance, so it keeps the changes made to it since.
        private static List<KeyValuePair<FieldInfo, object>> s_ScriptStatics;

        private static void ReloadScriptStatics()
        {
            if (s_ScriptStatics == null)
            {
                s_ScriptStatics = new List<KeyValuePair<FieldInfo, object>>();
                foreach (Type type in typeof(EngineLoop).Assembly.GetTypes())
                {
                    Type outer = type;
                    while (outer.DeclaringType != null)
                    {
                        outer = outer.DeclaringType;
                    }
                    string ns = outer.Namespace ?? "";
                    bool script = ns == "Cult" || ns.StartsWith("Cult.") || ns.StartsWith("RentaTro") || (ns.Length == 0 && outer.Name != "PhotonNetwork");
                    if (script && !type.ContainsGenericParameters)
                    {
                        System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(type.TypeHandle);
                        foreach (FieldInfo field in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        {
                            if (!field.IsLiteral)
                            {
                                s_ScriptStatics.Add(new KeyValuePair<FieldInfo, object>(field, field.GetValue(null)));
                            }
                        }
                    }
                }
                return;
            }
            foreach (KeyValuePair<FieldInfo, object> noted in s_ScriptStatics)
            {
                object value = noted.Value;
                bool empty = value is ICollection collection && collection.Count == 0 || value != null && value.GetType().IsGenericType && value.GetType().GetGenericTypeDefinition() == typeof(HashSet<>) && (int)value.GetType().GetProperty("Count").GetValue(value) == 0;
                if (noted.Key.IsInitOnly)
                {
                    if (empty && !(value is Array))
                    {
                        value.GetType().GetMethod("Clear", Type.EmptyTypes).Invoke(value, null);
                    }
                }
                else
                {
                    noted.Key.SetValue(null, empty && !(value is Array) ? Activator.CreateInstance(value.GetType()) : value);
                }
            }
        }

        // ---- registries ----

        private static readonly HashSet<GameObject> s_GameObjects = new HashSet<GameObject>(ReferenceEqualityComparer.Instance);
        private static readonly List<Component> s_Scripts = new List<Component>();
        private static readonly List<ScriptableObject> s_ScriptableObjects = new List<ScriptableObject>();
        private static readonly List<Component> s_PendingStart = new List<Component>();
        private static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
        private static readonly List<InvokeEntry> s_Invokes = new List<InvokeEntry>();
        private static readonly List<KeyValuePair<Object, float>> s_DelayedDestroys = new List<KeyValuePair<Object, float>>();
        private static readonly List<GameObject> s_PendingRefresh = new List<GameObject>();
        private static readonly HashSet<GameObject> s_PendingRefreshSet = new HashSet<GameObject>();
        private static readonly List<AsyncOperation> s_AsyncOps = new List<AsyncOperation>();
        private static readonly List<Action> s_EndOfFrameActions = new List<Action>();
        private static int s_Suspend;
        private static int s_CreatingAsset;
        private static long s_Seq;
        private static bool s_ScriptsDirty;

        private sealed class InvokeEntry
        {
            public MonoBehaviour Owner;
            public string Method;
            public float Time;
            public float Repeat;
        }

        internal static void RegisterNewGameObject(GameObject go)
        {
            s_GameObjects.Add(go);
            if (s_CreatingAsset > 0)
            {
                go.m_IsAsset = true;
                return;
            }
            AddRoot(go, null);
        }

        internal static void AddRoot(GameObject go, SceneData preferred)
        {
            if (go.m_IsAsset)
            {
                return;
            }
            SceneData scene = preferred != null && preferred.m_Loaded ? preferred : SceneManager.SceneForNewObjects();
            go.m_Scene = scene;
            scene.m_Roots.Add(go);
        }

        internal static void RemoveRoot(GameObject go)
        {
            if (go.m_Scene != null)
            {
                go.m_Scene.m_Roots.Remove(go);
            }
        }

        internal static int RootIndex(GameObject go)
        {
            return go.m_Scene != null ? go.m_Scene.m_Roots.IndexOf(go) : 0;
        }

        internal static void SetAssetFlag(GameObject go, bool asset)
        {
            go.m_IsAsset = asset;
            foreach (Transform c in go.m_Transform.m_Children)
            {
                SetAssetFlag(c.m_GameObject, asset);
            }
        }

        internal static void MakeAsset(GameObject go)
        {
            if (go.m_Transform.m_Parent != null || go.m_IsAsset)
            {
                return;
            }
            bool wasActive = go.activeInHierarchy;
            RemoveRoot(go);
            go.m_Scene = null;
            SetAssetFlag(go, true);
            if (wasActive)
            {
                OnHierarchyActiveChanged(go, false);
            }
        }

        internal static IEnumerable<GameObject> AllRoots()
        {
            foreach (SceneData s in SceneManager.LoadedScenes())
            {
                foreach (GameObject go in s.m_Roots.ToArray())
                {
                    yield return go;
                }
            }
        }

        internal static IEnumerable<GameObject> AllGameObjects()
        {
            foreach (GameObject root in AllRoots())
            {
                foreach (GameObject go in Subtree(root))
                {
                    yield return go;
                }
            }
        }

        internal static List<GameObject> Subtree(GameObject root)
        {
            List<GameObject> list = new List<GameObject>();
            CollectSubtree(root, list);
            return list;
        }

        private static void CollectSubtree(GameObject go, List<GameObject> list)
        {
            list.Add(go);
            foreach (Transform c in go.m_Transform.m_Children)
            {
                CollectSubtree(c.m_GameObject, list);
            }
        }

        internal static List<Object> FindAll(Type type, bool includeInactive)
        {
            List<Object> result = new List<Object>();
            if (typeof(GameObject).IsAssignableFrom(type))
            {
                foreach (GameObject go in AllGameObjects())
                {
                    if (includeInactive || go.activeInHierarchy)
                    {
                        result.Add(go);
                    }
                }
                return result;
            }
            bool components = type.IsInterface || typeof(Component).IsAssignableFrom(type) || type.IsAssignableFrom(typeof(Component));
            if (components)
            {
                foreach (GameObject go in AllGameObjects())
                {
                    if (!includeInactive && !go.activeInHierarchy)
                    {
                        continue;
                    }
                    foreach (Component c in go.m_Components)
                    {
                        if (!c.m_Destroyed && type.IsInstanceOfType(c))
                        {
                            result.Add(c);
                        }
                    }
                }
            }
            if (type.IsInterface || !typeof(Component).IsAssignableFrom(type))
            {
                foreach (ScriptableObject so in s_ScriptableObjects)
                {
                    if (!so.m_Destroyed && type.IsInstanceOfType(so))
                    {
                        result.Add(so);
                    }
                }
                foreach (Object asset in Resources.RegisteredAssets())
                {
                    if (!(asset is GameObject) && !(asset is ScriptableObject) && !asset.m_Destroyed && type.IsInstanceOfType(asset) && !result.Contains(asset))
                    {
                        result.Add(asset);
                    }
                }
            }
            return result;
        }

        internal static void RegisterScriptableObject(ScriptableObject so)
        {
            s_ScriptableObjects.Add(so);
        }

        internal static void AwakeScriptableObject(ScriptableObject so)
        {
            MessageSet m = MessageSet.For(so.GetType());
            Call(so, m.Awake);
            Call(so, m.OnEnable);
        }

        // ---- component lifecycle ----

        internal static void RegisterComponent(Component c)
        {
            MessageSet m = MessageSet.For(c.GetType());
            c.m_Seq = ++s_Seq;
            c.m_Order = m.Order;
            if (m.HasAny)
            {
                s_Scripts.Add(c);
                s_ScriptsDirty = true;
            }
            RefreshComponent(c);
        }

        internal static void RefreshComponent(Component c)
        {
            if (c.m_Destroyed || c.m_GameObject == null)
            {
                return;
            }
            if (s_Suspend > 0)
            {
                QueueRefresh(c.m_GameObject);
                return;
            }
            MessageSet m = MessageSet.For(c.GetType());
            bool active = c.m_GameObject.activeInHierarchy && !c.m_GameObject.m_IsAsset;
            if (active && !c.m_Awoken)
            {
                c.m_Awoken = true;
                Call(c, m.Awake);
                if (c.m_Destroyed || !c.m_GameObject.activeInHierarchy)
                {
                    return;
                }
            }
            bool shouldRun = active && c.IsEnabledFlag && c.m_Awoken;
            if (shouldRun == c.m_EnabledState)
            {
                return;
            }
            c.m_EnabledState = shouldRun;
            if (shouldRun)
            {
                Call(c, m.OnEnable);
                if (!c.m_Started && m.Start != null)
                {
                    s_PendingStart.Add(c);
                }
            }
            else
            {
                Call(c, m.OnDisable);
            }
        }

        private static void QueueRefresh(GameObject go)
        {
            if (s_PendingRefreshSet.Add(go))
            {
                s_PendingRefresh.Add(go);
            }
        }

        internal static void Suspend()
        {
            s_Suspend++;
        }

        internal static void Resume()
        {
            s_Suspend--;
            if (s_Suspend > 0)
            {
                return;
            }
            while (s_PendingRefresh.Count > 0)
            {
                GameObject[] list = s_PendingRefresh.ToArray();
                s_PendingRefresh.Clear();
                s_PendingRefreshSet.Clear();
                foreach (GameObject go in list)
                {
                    foreach (Component c in go.m_Components.ToArray())
                    {
                        RefreshComponent(c);
                    }
                }
            }
        }

        internal static void OnHierarchyActiveChanged(GameObject go, bool nowActive)
        {
            List<GameObject> tree = Subtree(go);
            if (s_Suspend > 0)
            {
                foreach (GameObject g in tree)
                {
                    QueueRefresh(g);
                }
                return;
            }
            foreach (GameObject g in tree)
            {
                if (!nowActive)
                {
                    foreach (Component c in g.m_Components)
                    {
                        MonoBehaviour mb = c as MonoBehaviour;
                        if (mb != null)
                        {
                            mb.StopAllCoroutines();
                        }
                    }
                }
                foreach (Component c in g.m_Components.ToArray())
                {
                    RefreshComponent(c);
                }
            }
        }

        private static void Call(Object target, MethodInfo method)
        {
            if (method == null)
            {
                return;
            }
            try
            {
                object result = method.Invoke(target, null);
                IEnumerator routine = result as IEnumerator;
                MonoBehaviour mb = target as MonoBehaviour;
                // Any message called here that returns an IEnumerator is started as a coroutine,
                // including Awake, OnEnable and Update; Unity runs Start as a coroutine this way
                // but not Awake or Update.
                if (routine != null && mb != null)
                {
                    mb.StartCoroutine(routine);
                }
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e, target);
            }
            catch (Exception e)
            {
                Debug.LogException(e, target);
            }
        }

        internal static MethodInfo FindMethod(Type type, string name, object arg)
        {
            for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name != name || m.IsGenericMethodDefinition)
                    {
                        continue;
                    }
                    ParameterInfo[] ps = m.GetParameters();
                    if (ps.Length == 0 || (ps.Length == 1 && (arg == null ? !ps[0].ParameterType.IsValueType : ps[0].ParameterType.IsInstanceOfType(arg))))
                    {
                        return m;
                    }
                }
            }
            return null;
        }

        internal static bool SendMessageTo(GameObject go, string methodName, object value)
        {
            bool received = false;
            foreach (Component c in go.m_Components.ToArray())
            {
                if (c.m_Destroyed || !(c is MonoBehaviour))
                {
                    continue;
                }
                MethodInfo m = FindMethod(c.GetType(), methodName, value);
                if (m == null)
                {
                    continue;
                }
                received = true;
                try
                {
                    m.Invoke(c, m.GetParameters().Length == 1 ? new object[] { value } : null);
                }
                catch (TargetInvocationException e)
                {
                    Debug.LogException(e.InnerException ?? e, c);
                }
            }
            return received;
        }

        internal sealed class MessageSet
        {
            private static readonly Dictionary<Type, MessageSet> s_Cache = new Dictionary<Type, MessageSet>();

            public MethodInfo Awake, OnEnable, Start, Update, LateUpdate, FixedUpdate, OnDisable, OnDestroy, OnApplicationQuit;
            public int Order;
            public bool HasAny;

            public static MessageSet For(Type type)
            {
                MessageSet m;
                if (!s_Cache.TryGetValue(type, out m))
                {
                    m = new MessageSet();
                    m.Awake = Find(type, "Awake");
                    m.OnEnable = Find(type, "OnEnable");
                    m.Start = Find(type, "Start");
                    m.Update = Find(type, "Update");
                    m.LateUpdate = Find(type, "LateUpdate");
                    m.FixedUpdate = Find(type, "FixedUpdate");
                    m.OnDisable = Find(type, "OnDisable");
                    m.OnDestroy = Find(type, "OnDestroy");
                    m.OnApplicationQuit = Find(type, "OnApplicationQuit");
                    m.HasAny = m.Start != null || m.Update != null || m.LateUpdate != null || m.FixedUpdate != null || m.OnApplicationQuit != null;
                    DefaultExecutionOrder order = (DefaultExecutionOrder)Attribute.GetCustomAttribute(type, typeof(DefaultExecutionOrder), true);
                    m.Order = order != null ? order.order : 0;
                    s_Cache[type] = m;
                }
                return m;
            }

            private static MethodInfo Find(Type type, string name)
            {
                for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(ScriptableObject) && t != typeof(Object); t = t.BaseType)
                {
                    MethodInfo m = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                    if (m != null)
                    {
                        return m;
                    }
                }
                return null;
            }
        }

        // ---- coroutines ----

        internal static void StartCoroutineInternal(Coroutine c)
        {
            s_Coroutines.Add(c);
            Advance(c);
        }

        private static void Advance(Coroutine c)
        {
            while (!c.m_Done)
            {
                if (c.m_Stack.Count == 0)
                {
                    c.Stop();
                    return;
                }
                IEnumerator top = c.m_Stack.Peek();
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e, c.m_Owner);
                    c.Stop();
                    return;
                }
                if (c.m_Done)
                {
                    return;
                }
                if (!moved)
                {
                    c.m_Stack.Pop();
                    continue;
                }
                object current = top.Current;
                IEnumerator nested = current as IEnumerator;
                if (nested != null)
                {
                    c.m_Stack.Push(nested);
                    continue;
                }
                c.m_Wait = current;
                WaitForSeconds wfs = current as WaitForSeconds;
                if (wfs != null)
                {
                    c.m_WaitUntil = Time.time + wfs.m_Seconds;
                }
                return;
            }
        }

        private enum Phase
        {
            Update,
            Fixed,
            EndOfFrame
        }

        private static void RunCoroutines(Phase phase)
        {
            foreach (Coroutine c in s_Coroutines.ToArray())
            {
                if (c.m_Done)
                {
                    continue;
                }
                object w = c.m_Wait;
                bool ready;
                if (w is WaitForFixedUpdate)
                {
                    ready = phase == Phase.Fixed;
                }
                else if (w is WaitForEndOfFrame)
                {
                    ready = phase == Phase.EndOfFrame;
                }
                else if (phase != Phase.Update)
                {
                    ready = false;
                }
                else if (w is WaitForSeconds)
                {
                    ready = Time.time >= c.m_WaitUntil - 1e-5f;
                }
                else if (w is Coroutine)
                {
                    ready = ((Coroutine)w).m_Done;
                }
                else if (w is AsyncOperation)
                {
                    ready = ((AsyncOperation)w).isDone;
                }
                else
                {
                    ready = true;
                }
                if (ready)
                {
                    c.m_Wait = null;
                    Advance(c);
                }
            }
            s_Coroutines.RemoveAll(x => x.m_Done);
        }

        // ---- Invoke ----

        internal static void AddInvoke(MonoBehaviour owner, string method, float time, float repeat)
        {
            s_Invokes.Add(new InvokeEntry { Owner = owner, Method = method, Time = Time.time + time, Repeat = repeat });
        }

        internal static void CancelInvoke(MonoBehaviour owner, string method)
        {
            s_Invokes.RemoveAll(e => e.Owner == (object)owner && (method == null || e.Method == method));
        }

        internal static bool IsInvoking(MonoBehaviour owner, string method)
        {
            return s_Invokes.Exists(e => e.Owner == (object)owner && (method == null || e.Method == method));
        }

        private static void RunInvokes()
        {
            foreach (InvokeEntry e in s_Invokes.ToArray())
            {
                if (!s_Invokes.Contains(e))
                {
                    continue;
                }
                if (e.Owner.m_Destroyed)
                {
                    s_Invokes.Remove(e);
                    continue;
                }
                if (Time.time < e.Time - 1e-5f)
                {
                    continue;
                }
                if (e.Repeat > 0f)
                {
                    e.Time += e.Repeat;
                }
                else
                {
                    s_Invokes.Remove(e);
                }
                if (!e.Owner.m_GameObject.activeInHierarchy)
                {
                    continue;
                }
                MethodInfo m = FindMethod(e.Owner.GetType(), e.Method, null);
                if (m == null || m.GetParameters().Length != 0)
                {
                    Debug.LogError("Trying to Invoke method: " + e.Owner.GetType().Name + "." + e.Method + " couldn't be called.");
                    continue;
                }
                Call(e.Owner, m);
            }
        }

        // ---- destroy ----

        internal static void ScheduleDestroy(Object obj, float delay)
        {
            s_DelayedDestroys.Add(new KeyValuePair<Object, float>(obj, Time.time + Math.Max(0f, delay)));
            if (delay <= 0f)
            {
                obj.m_DestroyPending = true;
            }
        }

        private static void RunDestroys()
        {
            List<Object> due = new List<Object>();
            for (int i = 0; i < s_DelayedDestroys.Count; i++)
            {
                if (Time.time >= s_DelayedDestroys[i].Value - 1e-5f)
                {
                    due.Add(s_DelayedDestroys[i].Key);
                    s_DelayedDestroys.RemoveAt(i);
                    i--;
                }
            }
            foreach (Object o in due)
            {
                DestroyNow(o);
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (Object.IsNull(obj))
            {
                return;
            }
            GameObject go = obj as GameObject;
            if (go != null)
            {
                DestroyGameObject(go);
                return;
            }
            Component c = obj as Component;
            if (c != null)
            {
                if (c is Transform)
                {
                    Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
                    return;
                }
                DestroyComponent(c);
                c.m_GameObject.m_Components.Remove(c);
                return;
            }
            MessageSet ms = MessageSet.For(obj.GetType());
            if (obj is ScriptableObject)
            {
                Call(obj, ms.OnDisable);
                Call(obj, ms.OnDestroy);
                s_ScriptableObjects.Remove((ScriptableObject)obj);
            }
            obj.m_Destroyed = true;
            Resources.Forget(obj);
        }

        private static void DestroyGameObject(GameObject go)
        {
            if (go.m_Transform.m_Parent != null && !go.m_Transform.m_Parent.m_GameObject.m_Destroyed)
            {
                go.m_Transform.m_Parent.m_Children.Remove(go.m_Transform);
            }
            else
            {
                RemoveRoot(go);
            }
            List<GameObject> tree = Subtree(go);
            foreach (GameObject g in tree)
            {
                foreach (Component c in g.m_Components.ToArray())
                {
                    DestroyComponent(c);
                }
            }
            foreach (GameObject g in tree)
            {
                g.m_Destroyed = true;
                s_GameObjects.Remove(g);
                Resources.Forget(g);
            }
        }

        private static void DestroyComponent(Component c)
        {
            if (c.m_Destroyed)
            {
                return;
            }
            MessageSet m = MessageSet.For(c.GetType());
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb != null)
            {
                mb.StopAllCoroutines();
                CancelInvoke(mb, null);
            }
            if (c.m_EnabledState)
            {
                c.m_EnabledState = false;
                Call(c, m.OnDisable);
            }
            if (c.m_Awoken)
            {
                Call(c, m.OnDestroy);
            }
            c.m_Destroyed = true;
            s_ScriptsDirty = true;
            s_PendingStart.Remove(c);
        }

        // ---- async operations and end-of-frame work (scenes) ----

        internal static void AddAsync(AsyncOperation op)
        {
            s_AsyncOps.Add(op);
        }

        internal static void RunAtEndOfFrame(Action action)
        {
            if (InFrame)
            {
                s_EndOfFrameActions.Add(action);
            }
            else
            {
                action();
            }
        }

        private static void RunAsyncOps()
        {
            foreach (AsyncOperation op in s_AsyncOps.ToArray())
            {
                // A load's progress jumps to 0.9 on the first frame this runs for it, and the load
                // activates on a later frame once allowSceneActivation is set, however much the
                // scene holds; in Unity, progress follows the actual loading work.
                if (op.m_Progress < 0.9f)
                {
                    op.m_Progress = 0.9f;
                    continue;
                }
                if (!op.allowSceneActivation)
                {
                    continue;
                }
                s_AsyncOps.Remove(op);
                Raise(op.m_Activate);
                op.Complete();
            }
        }

        // ---- the frame ----

        internal static void RequestQuit()
        {
            if (QuitRequested)
            {
                return;
            }
            QuitRequested = true;
            foreach (Component c in s_Scripts.ToArray())
            {
                if (!c.m_Destroyed)
                {
                    Call(c, MessageSet.For(c.GetType()).OnApplicationQuit);
                }
            }
        }

        private static Component[] SortedScripts()
        {
            if (s_ScriptsDirty)
            {
                s_Scripts.RemoveAll(c => c.m_Destroyed);
                s_Scripts.Sort((a, b) => a.m_Order != b.m_Order ? a.m_Order.CompareTo(b.m_Order) : a.m_Seq.CompareTo(b.m_Seq));
                s_ScriptsDirty = false;
            }
            return s_Scripts.ToArray();
        }

        private static void RunStarts()
        {
            while (s_PendingStart.Count > 0)
            {
                Component[] list = s_PendingStart.ToArray();
                s_PendingStart.Clear();
                foreach (Component c in list)
                {
                    StartIfNeeded(c);
                }
            }
        }

        private static void StartIfNeeded(Component c)
        {
            if (c.m_Started || c.m_Destroyed || !c.m_EnabledState)
            {
                return;
            }
            c.m_Started = true;
            Call(c, MessageSet.For(c.GetType()).Start);
        }

        // A faulty subscriber is logged like a faulty script; the others still run.
        private static void Raise(Action hooks)
        {
            if (hooks == null)
            {
                return;
            }
            foreach (Action a in hooks.GetInvocationList())
            {
                try
                {
                    a();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
        }

        private static readonly HashSet<Renderer> s_Seen = new HashSet<Renderer>(ReferenceEqualityComparer.Instance);

        // The frame's rendering: a renderer that comes into the view of a camera gets OnBecameVisible, one that leaves
        // every camera's view (or is switched off) gets OnBecameInvisible, on the scripts of its object.
        private static void RunVisibility()
        {
            Camera[] cameras = Camera.allCameras;
            HashSet<Renderer> seen = new HashSet<Renderer>(ReferenceEqualityComparer.Instance);
            foreach (Object o in FindAll(typeof(Renderer), false))
            {
                Renderer r = (Renderer)o;
                if (r.enabled && Array.Exists(cameras, c => InView(c, r.bounds)))
                {
                    seen.Add(r);
                    if (s_Seen.Add(r))
                    {
                        r.gameObject.SendMessage("OnBecameVisible", SendMessageOptions.DontRequireReceiver);
                    }
                }
            }
            foreach (Renderer r in new List<Renderer>(s_Seen))
            {
                if (!seen.Contains(r))
                {
                    s_Seen.Remove(r);
                    if (r != null)
                    {
                        r.gameObject.SendMessage("OnBecameInvisible", SendMessageOptions.DontRequireReceiver);
                    }
                }
            }
        }

        /// <summary>
        /// A renderer counts as in view only when one of the eight corners of its bounds falls
        /// inside a camera's viewport and between its clip planes. Unity culls the whole box
        /// against the frustum, so a box that spans the view with every corner outside is visible
        /// there but not here.
        /// </summary>
        private static bool InView(Camera camera, Bounds bounds)
        {
            for (int i = 0; i < 8; i++)
            {
                Vector3 corner = bounds.center + Vector3.Scale(bounds.extents, new Vector3((i & 1) == 0 ? -1f : 1f, (i & 2) == 0 ? -1f : 1f, (i & 4) == 0 ? -1f : 1f));
                Vector3 v = camera.WorldToViewportPoint(corner);
                if (v.z > camera.nearClipPlane && v.z < camera.farClipPlane && v.x >= 0f && v.x <= 1f && v.y >= 0f && v.y <= 1f)
                {
                    return true;
                }
            }
            return false;
        }

        private static void RunFrame()
        {
            if (QuitRequested)
            {
                return;
            }
            InFrame = true;
            try
            {
                // Every frame advances game time by the fixed FrameStep; in Unity, frame time
                // follows how long each frame really took.
                Time.BeginFrame(FrameStep);
                Raise(BeforeUpdate);
                RunStarts();

                while (Time.fixedTime + Time.fixedDeltaTime <= Time.time + 1e-5f)
                {
                    Time.BeginFixed();
                    foreach (Component c in SortedScripts())
                    {
                        MessageSet m = MessageSet.For(c.GetType());
                        if (m.FixedUpdate != null && c.m_EnabledState && !c.m_Destroyed)
                        {
                            StartIfNeeded(c);
                            Call(c, m.FixedUpdate);
                        }
                    }
                    Raise(AfterFixedUpdate);
                    RunCoroutines(Phase.Fixed);
                    Time.EndFixed();
                }

                foreach (Component c in SortedScripts())
                {
                    MessageSet m = MessageSet.For(c.GetType());
                    if (c.m_EnabledState && !c.m_Destroyed)
                    {
                        StartIfNeeded(c);
                        if (m.Update != null && c.m_EnabledState && !c.m_Destroyed)
                        {
                            Call(c, m.Update);
                        }
                    }
                }
                RunInvokes();
                RunCoroutines(Phase.Update);
                foreach (Component c in SortedScripts())
                {
                    MessageSet m = MessageSet.For(c.GetType());
                    if (m.LateUpdate != null && c.m_EnabledState && c.m_Started && !c.m_Destroyed)
                    {
                        Call(c, m.LateUpdate);
                    }
                }
                RunVisibility();
                // Scene loads are activated late in the frame, so the new objects' Awake runs now and
                // their Start waits for the next frame, after end-of-frame coroutines saw isDone.
                RunAsyncOps();
                RunCoroutines(Phase.EndOfFrame);
                // Zero-delay destroys take effect only here, so those objects still exist through
                // LateUpdate, the visibility pass and end-of-frame coroutines; Unity finishes them
                // after the Update loop and before rendering.
                RunDestroys();
                while (s_EndOfFrameActions.Count > 0)
                {
                    Action[] actions = s_EndOfFrameActions.ToArray();
                    s_EndOfFrameActions.Clear();
                    foreach (Action a in actions)
                    {
                        Raise(a);
                    }
                }
                Raise(AfterFrame);
                Raise(FrameEnded);
            }
            finally
            {
                InFrame = false;
            }
        }
    }
}
