// Plain stand-in for UnityEngine's GameObject (part of the engine this project's scripts run in): component list, active state in the hierarchy, tags, Find, messages.
using System;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public enum PrimitiveType
    {
        Sphere = 0,
        Capsule = 1,
        Cylinder = 2,
        Cube = 3,
        Plane = 4,
        Quad = 5
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> m_Components = new List<Component>();
        internal Transform m_Transform;
        internal bool m_ActiveSelf = true;
        internal SceneData m_Scene;
        internal bool m_IsAsset;
        private string m_Tag = "Untagged";

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name) : this(name, null)
        {
        }

        public GameObject(string name, params Type[] components)
        {
            base.name = name ?? "";
            bool rect = false;
            if (components != null)
            {
                foreach (Type t in components)
                {
                    if (t == typeof(RectTransform))
                    {
                        rect = true;
                    }
                }
            }
            m_Transform = rect ? new RectTransform() : new Transform();
            m_Transform.m_GameObject = this;
            m_Components.Add(m_Transform);
            EngineLoop.RegisterNewGameObject(this);
            if (components != null)
            {
                foreach (Type t in components)
                {
                    if (t != typeof(RectTransform) && t != typeof(Transform))
                    {
                        AddComponent(t);
                    }
                }
            }
        }

        public Transform transform
        {
            get { return m_Transform; }
        }

        public GameObject gameObject
        {
            get { return this; }
        }

        // A prefab asset is judged by its own active flags (its scripts still never run: see EngineLoop.RefreshComponent).
        public bool activeInHierarchy
        {
            get
            {
                if (m_Destroyed || !m_ActiveSelf)
                {
                    return false;
                }
                Transform p = m_Transform.m_Parent;
                return p == null || p.m_GameObject.activeInHierarchy;
            }
        }

        public bool activeSelf
        {
            get { return m_ActiveSelf; }
        }

        public string tag
        {
            get { return m_Tag; }
            // Any non-empty string is stored, and null or empty becomes Untagged; Unity reports an
            // error for a tag that is not defined in the project's tag list instead of storing it.
            set { m_Tag = string.IsNullOrEmpty(value) ? "Untagged" : value; }
        }

        /// <summary>
        /// Plain string comparison, so an undefined tag simply gives false here, where Unity also
        /// logs an error for it.
        /// </summary>
        public bool CompareTag(string tag)
        {
            return m_Tag == tag;
        }

        /// <summary>
        /// Stores any int; Unity only accepts layers 0 to 31 and logs an error for any other value.
        /// </summary>
        public int layer { get; set; }

        public bool isStatic { get; set; }

        public Scene scene
        {
            get
            {
                GameObject root = m_Transform.root.m_GameObject;
                return root.m_Scene != null ? new Scene(root.m_Scene) : default(Scene);
            }
        }

        public void SetActive(bool value)
        {
            if (m_ActiveSelf == value || m_Destroyed)
            {
                return;
            }
            bool wasActive = activeInHierarchy;
            m_ActiveSelf = value;
            bool nowActive = activeInHierarchy;
            if (wasActive != nowActive)
            {
                EngineLoop.OnHierarchyActiveChanged(this, nowActive);
            }
        }

        // ---- components ----

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type componentType)
        {
            if (componentType == typeof(Transform))
            {
                return m_Transform;
            }
            if (componentType == typeof(RectTransform))
            {
                if (!(m_Transform is RectTransform))
                {
                    RectTransform rt = new RectTransform();
                    rt.m_GameObject = this;
                    rt.CopyFrom(m_Transform);
                    m_Components[0] = rt;
                    m_Transform = rt;
                }
                return m_Transform;
            }
            if (componentType.IsAbstract || !typeof(Component).IsAssignableFrom(componentType))
            {
                Debug.LogError("AddComponent: cannot add " + componentType);
                return null;
            }
            foreach (object a in componentType.GetCustomAttributes(typeof(RequireComponent), true))
            {
                RequireComponent req = (RequireComponent)a;
                foreach (Type rt in new Type[] { req.m_Type0, req.m_Type1, req.m_Type2 })
                {
                    if (rt != null && !rt.IsAbstract && GetComponent(rt) == null)
                    {
                        AddComponent(rt);
                    }
                }
            }
            Component c = (Component)ObjectCloner.CreateInstance(componentType);
            return AttachComponent(c);
        }

        internal Component AttachComponent(Component c)
        {
            c.m_GameObject = this;
            m_Components.Add(c);
            EngineLoop.RegisterComponent(c);
            return c;
        }

        public T GetComponent<T>()
        {
            return (T)(object)GetComponent(typeof(T));
        }

        public Component GetComponent(Type type)
        {
            foreach (Component c in m_Components)
            {
                if (!c.m_Destroyed && type.IsInstanceOfType(c))
                {
                    return c;
                }
            }
            return null;
        }

        public T[] GetComponents<T>()
        {
            List<T> list = new List<T>();
            GetComponents(list);
            return list.ToArray();
        }

        public void GetComponents<T>(List<T> results)
        {
            results.Clear();
            foreach (Component c in m_Components)
            {
                if (!c.m_Destroyed && c is T)
                {
                    results.Add((T)(object)c);
                }
            }
        }

        public Component[] GetComponents(Type type)
        {
            List<Component> list = new List<Component>();
            foreach (Component c in m_Components)
            {
                if (!c.m_Destroyed && type.IsInstanceOfType(c))
                {
                    list.Add(c);
                }
            }
            return list.ToArray();
        }

        public T GetComponentInChildren<T>()
        {
            return (T)(object)GetComponentInChildren(typeof(T), false);
        }

        public T GetComponentInChildren<T>(bool includeInactive)
        {
            return (T)(object)GetComponentInChildren(typeof(T), includeInactive);
        }

        public Component GetComponentInChildren(Type type)
        {
            return GetComponentInChildren(type, false);
        }

        // The object it is called on is always searched; its children only while active, unless includeInactive.
        public Component GetComponentInChildren(Type type, bool includeInactive)
        {
            Component c = GetComponent(type);
            if (c != null)
            {
                return c;
            }
            if (!includeInactive && !activeInHierarchy)
            {
                return null;
            }
            foreach (Transform child in m_Transform.m_Children)
            {
                if (!includeInactive && !child.m_GameObject.activeInHierarchy)
                {
                    continue;
                }
                Component found = child.m_GameObject.GetComponentInChildren(type, includeInactive);
                if (found != null)
                {
                    return found;
                }
            }
            return null;
        }

        public T[] GetComponentsInChildren<T>()
        {
            return GetComponentsInChildren<T>(false);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            List<T> list = new List<T>();
            CollectInChildren(typeof(T), includeInactive, list);
            return list.ToArray();
        }

        public void GetComponentsInChildren<T>(List<T> results)
        {
            results.Clear();
            CollectInChildren(typeof(T), false, results);
        }

        public void GetComponentsInChildren<T>(bool includeInactive, List<T> results)
        {
            results.Clear();
            CollectInChildren(typeof(T), includeInactive, results);
        }

        public Component[] GetComponentsInChildren(Type type)
        {
            return GetComponentsInChildren(type, false);
        }

        public Component[] GetComponentsInChildren(Type type, bool includeInactive)
        {
            List<Component> list = new List<Component>();
            CollectInChildren(type, includeInactive, list);
            return list.ToArray();
        }

        internal void CollectInChildren<T>(Type type, bool includeInactive, List<T> results)
        {
            if (m_Destroyed || (!includeInactive && !activeInHierarchy))
            {
                return;
            }
            foreach (Component c in m_Components)
            {
                if (!c.m_Destroyed && type.IsInstanceOfType(c))
                {
                    results.Add((T)(object)c);
                }
            }
            foreach (Transform child in m_Transform.m_Children.ToArray())
            {
                child.m_GameObject.CollectInChildren(type, includeInactive, results);
            }
        }

        public T GetComponentInParent<T>()
        {
            return (T)(object)GetComponentInParent(typeof(T), false);
        }

        public T GetComponentInParent<T>(bool includeInactive)
        {
            return (T)(object)GetComponentInParent(typeof(T), includeInactive);
        }

        public Component GetComponentInParent(Type type)
        {
            return GetComponentInParent(type, false);
        }

        public Component GetComponentInParent(Type type, bool includeInactive)
        {
            for (Transform t = m_Transform; t != null; t = t.m_Parent)
            {
                if (!includeInactive && !t.m_GameObject.activeInHierarchy)
                {
                    continue;
                }
                Component c = t.m_GameObject.GetComponent(type);
                if (c != null)
                {
                    return c;
                }
            }
            return null;
        }

        public T[] GetComponentsInParent<T>()
        {
            return GetComponentsInParent<T>(false);
        }

        public T[] GetComponentsInParent<T>(bool includeInactive)
        {
            List<T> list = new List<T>();
            for (Transform t = m_Transform; t != null; t = t.m_Parent)
            {
                if (!includeInactive && !t.m_GameObject.activeInHierarchy)
                {
                    continue;
                }
                foreach (Component c in t.m_GameObject.m_Components)
                {
                    if (!c.m_Destroyed && c is T)
                    {
                        list.Add((T)(object)c);
                    }
                }
            }
            return list.ToArray();
        }

        // ---- messages ----

        public void SendMessage(string methodName)
        {
            SendMessage(methodName, null, SendMessageOptions.RequireReceiver);
        }

        public void SendMessage(string methodName, object value)
        {
            SendMessage(methodName, value, SendMessageOptions.RequireReceiver);
        }

        public void SendMessage(string methodName, SendMessageOptions options)
        {
            SendMessage(methodName, null, options);
        }

        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            bool received = EngineLoop.SendMessageTo(this, methodName, value);
            if (!received && options == SendMessageOptions.RequireReceiver)
            {
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
            }
        }

        public void SendMessageUpwards(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            bool received = false;
            for (Transform t = m_Transform; t != null; t = t.m_Parent)
            {
                received |= EngineLoop.SendMessageTo(t.m_GameObject, methodName, value);
            }
            if (!received && options == SendMessageOptions.RequireReceiver)
            {
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
            }
        }

        public void SendMessageUpwards(string methodName, SendMessageOptions options)
        {
            SendMessageUpwards(methodName, null, options);
        }

        public void BroadcastMessage(string methodName, object parameter = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            bool received = Broadcast(this, methodName, parameter);
            if (!received && options == SendMessageOptions.RequireReceiver)
            {
                Debug.LogError("BroadcastMessage " + methodName + " has no receiver!");
            }
        }

        public void BroadcastMessage(string methodName, SendMessageOptions options)
        {
            BroadcastMessage(methodName, null, options);
        }

        private static bool Broadcast(GameObject go, string methodName, object parameter)
        {
            if (!go.activeInHierarchy)
            {
                return false;
            }
            bool received = EngineLoop.SendMessageTo(go, methodName, parameter);
            foreach (Transform child in go.m_Transform.m_Children.ToArray())
            {
                received |= Broadcast(child.m_GameObject, methodName, parameter);
            }
            return received;
        }

        // ---- statics ----

        public static GameObject Find(string name)
        {
            if (string.IsNullOrEmpty(name))
            {
                return null;
            }
            string[] parts = name.TrimStart('/').Split('/');
            foreach (GameObject root in EngineLoop.AllRoots())
            {
                if (!root.activeInHierarchy)
                {
                    continue;
                }
                GameObject found;
                if (name.Contains("/"))
                {
                    if (root.name != parts[0])
                    {
                        continue;
                    }
                    Transform t = parts.Length == 1 ? root.m_Transform : root.m_Transform.Find(string.Join("/", parts, 1, parts.Length - 1));
                    found = t != null && t.m_GameObject.activeInHierarchy ? t.m_GameObject : null;
                }
                else
                {
                    found = FindByName(root, name);
                }
                if (found != null)
                {
                    return found;
                }
            }
            return null;
        }

        private static GameObject FindByName(GameObject go, string name)
        {
            if (!go.activeInHierarchy)
            {
                return null;
            }
            if (go.name == name)
            {
                return go;
            }
            foreach (Transform child in go.m_Transform.m_Children)
            {
                GameObject found = FindByName(child.m_GameObject, name);
                if (found != null)
                {
                    return found;
                }
            }
            return null;
        }

        public static GameObject FindWithTag(string tag)
        {
            GameObject[] all = FindGameObjectsWithTag(tag);
            return all.Length > 0 ? all[0] : null;
        }

        public static GameObject FindGameObjectWithTag(string tag)
        {
            return FindWithTag(tag);
        }

        /// <summary>
        /// A tag that is not defined gives an empty array here; Unity throws an exception for it.
        /// </summary>
        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            List<GameObject> list = new List<GameObject>();
            foreach (GameObject go in EngineLoop.AllGameObjects())
            {
                if (go.activeInHierarchy && go.m_Tag == tag)
                {
                    list.Add(go);
                }
            }
            return list.ToArray();
        }

        /// <summary>
        /// This stub adds only a collider, looked up by name in its own assembly and skipped if no
        /// such type exists there; Unity also gives every primitive a MeshFilter and a
        /// MeshRenderer, and its Cylinder gets a CapsuleCollider rather than the MeshCollider
        /// chosen here.
        /// </summary>
        public static GameObject CreatePrimitive(PrimitiveType type)
        {
            GameObject go = new GameObject(type.ToString());
            string colliderName = type == PrimitiveType.Cube ? "BoxCollider"
                : type == PrimitiveType.Sphere ? "SphereCollider"
                : type == PrimitiveType.Capsule ? "CapsuleCollider"
                : "MeshCollider";
            Type colliderType = typeof(GameObject).Assembly.GetType("UnityEngine." + colliderName);
            if (colliderType != null && typeof(Component).IsAssignableFrom(colliderType) && !colliderType.IsAbstract)
            {
                go.AddComponent(colliderType);
            }
            return go;
        }
    }
}
