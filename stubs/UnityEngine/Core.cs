// Plain stand-in for the engine's object cloning used by Instantiate (part of the engine this project's scripts run in): copies a GameObject tree with its components and remaps references inside the tree.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    internal static class ObjectCloner
    {
        private static readonly Dictionary<Type, FieldInfo[]> s_Fields = new Dictionary<Type, FieldInfo[]>();

        internal static object CreateInstance(Type type)
        {
            ConstructorInfo ctor = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
            if (ctor != null)
            {
                try
                {
                    return ctor.Invoke(null);
                }
                catch (TargetInvocationException e)
                {
                    Debug.LogException(e.InnerException ?? e);
                }
            }
            object obj = RuntimeHelpers.GetUninitializedObject(type);
            GC.SuppressFinalize(obj);
            return obj;
        }

        internal static Object Clone(Object original, Transform parent, bool worldSpace, Vector3? position, Quaternion? rotation)
        {
            if (Object.IsNull(original))
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            GameObject srcGo = original as GameObject;
            Component srcComp = original as Component;
            if (srcGo == null && srcComp != null)
            {
                srcGo = srcComp.gameObject;
            }
            if (srcGo == null)
            {
                Object copy = (Object)CreateInstance(original.GetType());
                CopyFields(original, copy, new Dictionary<object, object>());
                copy.name = original.name + "(Clone)";
                if (copy is ScriptableObject)
                {
                    EngineLoop.AwakeScriptableObject((ScriptableObject)copy);
                }
                return copy;
            }
            Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            EngineLoop.Suspend();
            try
            {
                GameObject root = CloneTree(srcGo, map);
                root.name = srcGo.name + "(Clone)";
                foreach (KeyValuePair<object, object> pair in new List<KeyValuePair<object, object>>(map))
                {
                    if (pair.Key is Component && !(pair.Key is Transform))
                    {
                        CopyFields(pair.Key, pair.Value, map);
                    }
                }
                Transform t = root.transform;
                Transform st = srcGo.transform;
                if (parent != null)
                {
                    t.SetParent(parent, false);
                }
                if (position.HasValue)
                {
                    t.position = position.Value;
                    t.rotation = rotation.Value;
                }
                else if (parent != null && worldSpace)
                {
                    t.position = st.position;
                    t.rotation = st.rotation;
                }
                return srcComp != null ? (Object)map[srcComp] : root;
            }
            finally
            {
                EngineLoop.Resume();
            }
        }

        private static GameObject CloneTree(GameObject src, Dictionary<object, object> map)
        {
            GameObject go = src.m_Transform is RectTransform ? new GameObject(src.name, typeof(RectTransform)) : new GameObject(src.name);
            go.m_ActiveSelf = src.m_ActiveSelf;
            go.tag = src.tag;
            go.layer = src.layer;
            go.isStatic = src.isStatic;
            go.hideFlags = src.hideFlags;
            map[src] = go;
            map[src.m_Transform] = go.m_Transform;
            Transform t = go.m_Transform;
            t.m_LocalPosition = src.m_Transform.m_LocalPosition;
            t.m_LocalRotation = src.m_Transform.m_LocalRotation;
            t.m_LocalScale = src.m_Transform.m_LocalScale;
            RectTransform srt = src.m_Transform as RectTransform;
            if (srt != null)
            {
                RectTransform rt = (RectTransform)t;
                rt.anchorMin = srt.anchorMin;
                rt.anchorMax = srt.anchorMax;
                rt.pivot = srt.pivot;
                rt.sizeDelta = srt.sizeDelta;
            }
            foreach (Component c in src.m_Components)
            {
                if (c is Transform || c.m_Destroyed)
                {
                    continue;
                }
                Component copy = (Component)CreateInstance(c.GetType());
                Behaviour b = c as Behaviour;
                if (b != null)
                {
                    ((Behaviour)copy).m_Enabled = b.m_Enabled;
                }
                copy.hideFlags = c.hideFlags;
                map[c] = copy;
                go.AttachComponent(copy);
            }
            foreach (Transform child in src.m_Transform.m_Children)
            {
                GameObject childCopy = CloneTree(child.m_GameObject, map);
                childCopy.m_Transform.SetParent(t, false);
            }
            return go;
        }

        private static FieldInfo[] FieldsOf(Type type)
        {
            FieldInfo[] result;
            if (!s_Fields.TryGetValue(type, out result))
            {
                List<FieldInfo> list = new List<FieldInfo>();
                for (Type t = type; t != null && t != typeof(object) && t != typeof(Object) && t != typeof(Component) && t != typeof(Behaviour) && t != typeof(MonoBehaviour) && t != typeof(ScriptableObject); t = t.BaseType)
                {
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        list.Add(f);
                    }
                }
                result = list.ToArray();
                s_Fields[type] = result;
            }
            return result;
        }

        // Copies every instance field below the engine bases; serializable data (lists, arrays, [Serializable] classes) is copied deep,
        // references to objects of the copied tree point at their copies; delegates and other non-serialized reference types keep the copy's own value.
        private static void CopyFields(object src, object dst, Dictionary<object, object> map)
        {
            // Unity copies only serialized fields: public ones or those marked SerializeField, and
            // never NonSerialized ones. Its other fields keep the values their own initializers
            // give. This stub walks every instance field below the engine bases, private and
            // NonSerialized ones included, so a clone also carries the original's runtime-only
            // state.
            foreach (FieldInfo f in FieldsOf(src.GetType()))
            {
                object value = f.GetValue(src);
                if (value != null && !IsCopyable(value.GetType()))
                {
                    object own = f.GetValue(dst);
                    // A field whose type Unity cannot serialize, such as a Dictionary, keeps the
                    // clone's own initial value in Unity. The stub does that only when the clone's
                    // value is non-null. If the clone's value is null and the field is not a
                    // delegate, the clone ends up pointing at the same object as the original.
                    if (own != null || value is Delegate)
                    {
                        continue;
                    }
                }
                f.SetValue(dst, CloneValue(value, map, 0));
            }
        }

        private static bool IsCopyable(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || t.IsValueType || typeof(Object).IsAssignableFrom(t) || t.IsArray)
            {
                return true;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                return true;
            }
            return !typeof(Delegate).IsAssignableFrom(t) && t.Assembly != typeof(object).Assembly && t.IsDefined(typeof(SerializableAttribute), false);
        }

        // A listener stored in serialized data (an event's listener list) whose target is in the copied tree calls the copy's method.
        private static Delegate RetargetDelegate(Delegate d, Dictionary<object, object> map)
        {
            Delegate result = null;
            foreach (Delegate part in d.GetInvocationList())
            {
                object mapped;
                Delegate piece = part.Target != null && map.TryGetValue(part.Target, out mapped) ? Delegate.CreateDelegate(part.GetType(), mapped, part.Method) : part;
                result = Delegate.Combine(result, piece);
            }
            return result;
        }

        private static object CloneValue(object value, Dictionary<object, object> map, int depth)
        {
            if (value == null)
            {
                return null;
            }
            Type t = value.GetType();
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || t.IsValueType)
            {
                return value;
            }
            Object o = value as Object;
            if (o != null || value is Object)
            {
                object mapped;
                return map.TryGetValue(value, out mapped) ? mapped : value;
            }
            Delegate del = value as Delegate;
            if (del != null)
            {
                return RetargetDelegate(del, map);
            }
            if (depth > 16 || !IsCopyable(t))
            {
                return value;
            }
            if (t.IsArray)
            {
                Array a = (Array)value;
                if (a.Rank != 1)
                {
                    return a.Clone();
                }
                Array copy = Array.CreateInstance(t.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++)
                {
                    copy.SetValue(CloneValue(a.GetValue(i), map, depth + 1), i);
                }
                return copy;
            }
            IList list = value as IList;
            if (list != null)
            {
                IList copy = (IList)Activator.CreateInstance(t);
                foreach (object item in list)
                {
                    copy.Add(CloneValue(item, map, depth + 1));
                }
                return copy;
            }
            object obj = CreateInstance(t);
            foreach (FieldInfo f in FieldsOf(t))
            {
                f.SetValue(obj, CloneValue(f.GetValue(value), map, depth + 1));
            }
            return obj;
        }
    }
}
