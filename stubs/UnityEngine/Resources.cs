// Plain stand-in for UnityEngine's Resources, TextAsset and JsonUtility (part of the engine this project's scripts run in): assets the host registers by path, text files read from the main code's Resources folder, JSON over serialized fields.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
    public static class Resources
    {
        private static readonly Dictionary<string, List<Object>> s_Assets = new Dictionary<string, List<Object>>(StringComparer.OrdinalIgnoreCase);
        private static readonly Dictionary<string, TextAsset> s_TextCache = new Dictionary<string, TextAsset>(StringComparer.OrdinalIgnoreCase);
        private static readonly string[] s_TextExtensions = { ".txt", ".csv", ".json", ".xml", ".bytes", ".html", ".htm", ".yaml" };
        private static string s_Folder;
        private static bool s_FolderSearched;

        // Registers an asset (prefab, ScriptableObject, texture ...) under a Resources path such as "Prefabs/Person".
        // A registered GameObject becomes a prefab: it leaves its scene and gets no messages; Instantiate gives live copies.
        public static void Register(string path, Object asset)
        {
            path = Normalize(path);
            List<Object> list;
            if (!s_Assets.TryGetValue(path, out list))
            {
                list = new List<Object>();
                s_Assets[path] = list;
            }
            list.Add(asset);
            if (string.IsNullOrEmpty(asset.name))
            {
                asset.name = Path.GetFileName(path);
            }
            GameObject go = asset as GameObject;
            if (go != null)
            {
                EngineLoop.MakeAsset(go);
            }
        }

        internal static string ResourcesFolder
        {
            get
            {
                if (!s_FolderSearched)
                {
                    s_FolderSearched = true;
                    s_Folder = FindFolder();
                }
                return s_Folder;
            }
        }

        private static string FindFolder()
        {
            string env = Environment.GetEnvironmentVariable("GAME_RESOURCES");
            if (!string.IsNullOrEmpty(env))
            {
                return Path.GetFullPath(env);
            }
            foreach (string start in new[] { Path.GetDirectoryName(typeof(Resources).Assembly.Location), AppContext.BaseDirectory, Directory.GetCurrentDirectory() })
            {
                for (string dir = start; !string.IsNullOrEmpty(dir); dir = Path.GetDirectoryName(dir))
                {
                    if (Directory.Exists(Path.Combine(dir, "src", "Resources")))
                    {
                        return Path.Combine(dir, "src", "Resources");
                    }
                    if (Path.GetFileName(dir) == "src" && Directory.Exists(Path.Combine(dir, "Resources")))
                    {
                        return Path.Combine(dir, "Resources");
                    }
                }
            }
            return null;
        }

        private static string Normalize(string path)
        {
            return (path ?? "").Replace('\\', '/').Trim('/');
        }

        internal static IEnumerable<Object> RegisteredAssets()
        {
            foreach (List<Object> list in s_Assets.Values)
            {
                foreach (Object o in list)
                {
                    yield return o;
                }
            }
        }

        internal static void Forget(Object obj)
        {
            foreach (List<Object> list in s_Assets.Values)
            {
                list.Remove(obj);
            }
        }

        internal static void ResetInternal()
        {
            s_Assets.Clear();
            s_TextCache.Clear();
            PlayerPrefs.ResetInternal();
        }

        private static TextAsset LoadText(string path)
        {
            TextAsset cached;
            if (s_TextCache.TryGetValue(path, out cached))
            {
                return cached;
            }
            // Only text files in this one folder are found on disk, and every other asset type has
            // to come from Register; Unity collects assets of all types from every Resources
            // folder under Assets.
            string folder = ResourcesFolder;
            if (folder == null)
            {
                return null;
            }
            foreach (string ext in s_TextExtensions)
            {
                string file = Path.Combine(folder, path + ext);
                if (File.Exists(file))
                {
                    TextAsset asset = new TextAsset(File.ReadAllBytes(file));
                    asset.name = Path.GetFileName(path);
                    s_TextCache[path] = asset;
                    return asset;
                }
            }
            return null;
        }

        public static Object Load(string path)
        {
            return Load(path, typeof(Object));
        }

        public static T Load<T>(string path) where T : Object
        {
            return (T)Load(path, typeof(T));
        }

        public static Object Load(string path, Type systemTypeInstance)
        {
            path = Normalize(path);
            List<Object> list;
            if (s_Assets.TryGetValue(path, out list))
            {
                foreach (Object o in list)
                {
                    if (o != null && systemTypeInstance.IsInstanceOfType(o))
                    {
                        return o;
                    }
                }
            }
            if (systemTypeInstance.IsAssignableFrom(typeof(TextAsset)))
            {
                return LoadText(path);
            }
            return null;
        }

        public static Object[] LoadAll(string path)
        {
            return LoadAll(path, typeof(Object));
        }

        public static T[] LoadAll<T>(string path) where T : Object
        {
            Object[] all = LoadAll(path, typeof(T));
            T[] result = new T[all.Length];
            Array.Copy(all, result, all.Length);
            return result;
        }

        public static Object[] LoadAll(string path, Type systemTypeInstance)
        {
            path = Normalize(path);
            List<Object> result = new List<Object>();
            foreach (KeyValuePair<string, List<Object>> pair in s_Assets)
            {
                if (path.Length == 0 || pair.Key.Equals(path, StringComparison.OrdinalIgnoreCase) || pair.Key.StartsWith(path + "/", StringComparison.OrdinalIgnoreCase))
                {
                    foreach (Object o in pair.Value)
                    {
                        if (o != null && systemTypeInstance.IsInstanceOfType(o))
                        {
                            result.Add(o);
                        }
                    }
                }
            }
            string folder = ResourcesFolder;
            if (systemTypeInstance.IsAssignableFrom(typeof(TextAsset)) && folder != null && Directory.Exists(Path.Combine(folder, path)))
            {
                List<string> files = new List<string>(Directory.GetFiles(Path.Combine(folder, path), "*", SearchOption.AllDirectories));
                files.Sort(StringComparer.Ordinal);
                foreach (string file in files)
                {
                    if (Array.IndexOf(s_TextExtensions, Path.GetExtension(file).ToLowerInvariant()) < 0)
                    {
                        continue;
                    }
                    string rel = Path.GetRelativePath(folder, file).Replace('\\', '/');
                    TextAsset t = LoadText(rel.Substring(0, rel.Length - Path.GetExtension(rel).Length));
                    if (t != null && !result.Contains(t))
                    {
                        result.Add(t);
                    }
                }
            }
            return result.ToArray();
        }

        /// <summary>
        /// Unloads nothing and completes at once, unlike Unity, which frees assets no longer
        /// referenced and finishes the operation in a later frame.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets()
        {
            AsyncOperation op = new AsyncOperation();
            op.Complete();
            return op;
        }

    }

    public class TextAsset : Object
    {
        private readonly byte[] m_Bytes;

        public TextAsset() : this("")
        {
        }

        public TextAsset(string text)
        {
            m_Bytes = Encoding.UTF8.GetBytes(text ?? "");
        }

        internal TextAsset(byte[] bytes)
        {
            m_Bytes = bytes;
        }

        public string text
        {
            get
            {
                int skip = m_Bytes.Length >= 3 && m_Bytes[0] == 0xEF && m_Bytes[1] == 0xBB && m_Bytes[2] == 0xBF ? 3 : 0;
                return Encoding.UTF8.GetString(m_Bytes, skip, m_Bytes.Length - skip);
            }
        }

        public byte[] bytes
        {
            get { return m_Bytes; }
        }

        public override string ToString()
        {
            return text;
        }
    }

    // JSON over public and [SerializeField] fields, as the engine's serializer sees them.
    public static class JsonUtility
    {
        private sealed class FieldResolver : DefaultContractResolver
        {
            protected override List<MemberInfo> GetSerializableMembers(Type objectType)
            {
                List<MemberInfo> members = new List<MemberInfo>();
                for (Type t = objectType; t != null && t != typeof(object) && t != typeof(Object) && t != typeof(Component) && t != typeof(Behaviour) && t != typeof(MonoBehaviour) && t != typeof(ScriptableObject); t = t.BaseType)
                {
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (!f.IsNotSerialized && !f.IsInitOnly && (f.IsPublic || f.IsDefined(typeof(SerializeField), true)) && IsSerializable(f.FieldType))
                        {
                            members.Add(f);
                        }
                    }
                }
                return members;
            }

            // The engine writes only these field types: primitives, strings, enums, its own value types and objects,
            // [Serializable] classes and structs, and one-dimensional arrays or lists of them.
            private static bool IsSerializable(Type t)
            {
                if (t.IsArray)
                {
                    return t.GetArrayRank() == 1 && IsElementSerializable(t.GetElementType());
                }
                if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
                {
                    return IsElementSerializable(t.GetGenericArguments()[0]);
                }
                return IsElementSerializable(t);
            }

            private static bool IsElementSerializable(Type t)
            {
                if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t))
                {
                    return true;
                }
                if (t.IsArray || typeof(Delegate).IsAssignableFrom(t) || t.IsInterface || t.IsAbstract || t.Assembly == typeof(object).Assembly)
                {
                    return false;
                }
                return t.IsDefined(typeof(SerializableAttribute), false) || (t.IsValueType && t.Namespace == "UnityEngine");
            }

            protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
            {
                JsonProperty p = base.CreateProperty(member, memberSerialization);
                p.Readable = true;
                p.Writable = true;
                return p;
            }

            protected override JsonObjectContract CreateObjectContract(Type objectType)
            {
                JsonObjectContract c = base.CreateObjectContract(objectType);
                if (typeof(Object).IsAssignableFrom(objectType) || objectType.GetConstructor(Type.EmptyTypes) == null)
                {
                    c.DefaultCreator = () => ObjectCloner.CreateInstance(objectType);
                }
                return c;
            }

            protected override JsonContract CreateContract(Type objectType)
            {
                JsonContract c = base.CreateContract(objectType);
                if (typeof(Object).IsAssignableFrom(objectType))
                {
                    c.Converter = s_ObjectReference;
                }
                return c;
            }
        }

        private static readonly ObjectReferenceConverter s_ObjectReference = new ObjectReferenceConverter();

        // Engine objects nested in the data are written as {"instanceID":n}, as the engine does; reading them back gives the live object with that id, else null.
        private sealed class ObjectReferenceConverter : JsonConverter
        {
            public override bool CanConvert(Type objectType)
            {
                return typeof(Object).IsAssignableFrom(objectType);
            }

            public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
            {
                writer.WriteStartObject();
                writer.WritePropertyName("instanceID");
                writer.WriteValue(value != null ? ((Object)value).GetInstanceID() : 0);
                writer.WriteEndObject();
            }

            public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
            {
                Newtonsoft.Json.Linq.JToken token = Newtonsoft.Json.Linq.JToken.Load(reader);
                Newtonsoft.Json.Linq.JToken id = token.Type == Newtonsoft.Json.Linq.JTokenType.Object ? token["instanceID"] : null;
                Object found = id != null ? Object.FindByInstanceId((int)id) : null;
                return found != null && objectType.IsInstanceOfType(found) ? found : null;
            }
        }

        private static readonly JsonSerializerSettings s_Settings = new JsonSerializerSettings
        {
            ContractResolver = new FieldResolver(),
            ReferenceLoopHandling = ReferenceLoopHandling.Ignore,
            ObjectCreationHandling = ObjectCreationHandling.Replace,
            NullValueHandling = NullValueHandling.Include
        };

        public static string ToJson(object obj)
        {
            return ToJson(obj, false);
        }

        public static string ToJson(object obj, bool prettyPrint)
        {
            if (obj == null)
            {
                return "";
            }
            JsonSerializerSettings settings = s_Settings;
            return JsonConvert.SerializeObject(obj, prettyPrint ? Formatting.Indented : Formatting.None, settings);
        }

        public static T FromJson<T>(string json)
        {
            return (T)FromJson(json, typeof(T));
        }

        public static object FromJson(string json, Type type)
        {
            if (string.IsNullOrEmpty(json))
            {
                return null;
            }
            return JsonConvert.DeserializeObject(json, type, s_Settings);
        }

        public static void FromJsonOverwrite(string json, object objectToOverwrite)
        {
            JsonConvert.PopulateObject(json, objectToOverwrite, s_Settings);
        }
    }
}
