// Plain stand-in for UnityEngine's Object (part of the engine this project's scripts run in): identity, destroyed-is-null, Instantiate (tree clone), Destroy, Find*.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum HideFlags
    {
        None = 0,
        HideInHierarchy = 1,
        HideInInspector = 2,
        DontSaveInEditor = 4,
        NotEditable = 8,
        DontSaveInBuild = 16,
        DontUnloadUnusedAsset = 32,
        DontSave = 52,
        HideAndDontSave = 61
    }

    public enum SendMessageOptions
    {
        RequireReceiver = 0,
        DontRequireReceiver = 1
    }

    public class Object
    {
        private static int s_NextId;
        private static readonly Dictionary<int, WeakReference<Object>> s_ById = new Dictionary<int, WeakReference<Object>>();
        private static int s_SweepAt = 1024;
        private readonly int m_InstanceId;
        private string m_Name = "";
        internal bool m_Destroyed { get; set; }
        internal bool m_DestroyPending { get; set; }

        public Object()
        {
            lock (s_ById)
            {
                m_InstanceId = --s_NextId;
                if (s_ById.Count >= s_SweepAt)
                {
                    List<int> dead = new List<int>();
                    foreach (KeyValuePair<int, WeakReference<Object>> pair in s_ById)
                    {
                        Object o;
                        if (!pair.Value.TryGetTarget(out o))
                        {
                            dead.Add(pair.Key);
                        }
                    }
                    foreach (int id in dead)
                    {
                        s_ById.Remove(id);
                    }
                    s_SweepAt = Math.Max(1024, s_ById.Count * 2);
                }
                s_ById[m_InstanceId] = new WeakReference<Object>(this);
            }
        }

        internal static Object FindByInstanceId(int id)
        {
            WeakReference<Object> w;
            Object o;
            lock (s_ById)
            {
                return s_ById.TryGetValue(id, out w) && w.TryGetTarget(out o) && !IsNull(o) ? o : null;
            }
        }

        public virtual string name
        {
            get { return GetNameInternal(); }
            set { SetNameInternal(value); }
        }

        internal virtual string GetNameInternal()
        {
            return m_Name;
        }

        internal virtual void SetNameInternal(string value)
        {
            m_Name = value ?? "";
        }

        public HideFlags hideFlags { get; set; }

        public int GetInstanceID()
        {
            return m_InstanceId;
        }

        public override int GetHashCode()
        {
            return m_InstanceId;
        }

        public override bool Equals(object other)
        {
            if (other == null)
            {
                return IsNull(this);
            }
            Object o = other as Object;
            if (o == null && !(other is Object))
            {
                return false;
            }
            return this == o;
        }

        public override string ToString()
        {
            return name + " (" + GetType().FullName + ")";
        }

        internal static bool IsNull(Object o)
        {
            return ReferenceEquals(o, null) || o.m_Destroyed;
        }

        public static bool operator ==(Object a, Object b)
        {
            bool an = IsNull(a);
            bool bn = IsNull(b);
            if (an || bn)
            {
                return an && bn;
            }
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public static implicit operator bool(Object o)
        {
            return !IsNull(o);
        }

        // ---- Instantiate ----

        public static Object Instantiate(Object original)
        {
            return ObjectCloner.Clone(original, null, false, null, null);
        }

        public static Object Instantiate(Object original, Transform parent)
        {
            return ObjectCloner.Clone(original, parent, false, null, null);
        }

        public static Object Instantiate(Object original, Transform parent, bool instantiateInWorldSpace)
        {
            return ObjectCloner.Clone(original, parent, instantiateInWorldSpace, null, null);
        }

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            return ObjectCloner.Clone(original, null, true, position, rotation);
        }

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation, Transform parent)
        {
            return ObjectCloner.Clone(original, parent, true, position, rotation);
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            return (T)ObjectCloner.Clone(original, null, false, null, null);
        }

        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            return (T)ObjectCloner.Clone(original, parent, false, null, null);
        }

        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object
        {
            return (T)ObjectCloner.Clone(original, parent, worldPositionStays, null, null);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            return (T)ObjectCloner.Clone(original, null, true, position, rotation);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object
        {
            return (T)ObjectCloner.Clone(original, parent, true, position, rotation);
        }

        // ---- Destroy ----

        public static void Destroy(Object obj)
        {
            Destroy(obj, 0f);
        }

        public static void Destroy(Object obj, float t)
        {
            if (IsNull(obj) || IsAsset(obj))
            {
                return;
            }
            EngineLoop.ScheduleDestroy(obj, t);
        }

        public static void DestroyImmediate(Object obj)
        {
            DestroyImmediate(obj, false);
        }

        public static void DestroyImmediate(Object obj, bool allowDestroyingAssets)
        {
            if (allowDestroyingAssets || !IsAsset(obj))
            {
                EngineLoop.DestroyNow(obj);
            }
        }

        // Prefab assets (see Resources.Register) survive Destroy, as in the engine.
        private static bool IsAsset(Object obj)
        {
            GameObject go = obj as GameObject ?? (obj is Component ? ((Component)obj).gameObject : null);
            if (go != null && go.m_IsAsset)
            {
                Debug.LogError("Destroying assets is not permitted to avoid data loss.");
                return true;
            }
            return false;
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject;
            if (go == null && target is Component)
            {
                go = ((Component)target).gameObject;
            }
            if (go == null)
            {
                return;
            }
            if (go.transform.parent != null)
            {
                Debug.LogWarning("DontDestroyOnLoad only works for root GameObjects or components on root GameObjects.");
                return;
            }
            SceneManagement.SceneManager.MoveToDontDestroy(go);
        }

        // ---- Find ----

        public static T FindObjectOfType<T>() where T : Object
        {
            return (T)FindObjectOfType(typeof(T));
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            List<Object> found = EngineLoop.FindAll(typeof(T), false);
            T[] result = new T[found.Count];
            for (int i = 0; i < found.Count; i++)
            {
                result[i] = (T)found[i];
            }
            return result;
        }

        public static Object FindObjectOfType(Type type)
        {
            List<Object> found = EngineLoop.FindAll(type, false);
            return found.Count > 0 ? found[0] : null;
        }

        // The array is made of the asked type, as the engine's is, so callers may cast it to that type's array.
        public static Object[] FindObjectsOfType(Type type)
        {
            List<Object> found = EngineLoop.FindAll(type, false);
            Object[] result = (Object[])Array.CreateInstance(type, found.Count);
            found.CopyTo(result);
            return result;
        }

    }
}
