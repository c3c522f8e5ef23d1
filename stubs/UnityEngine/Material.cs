// Plain stand-in for UnityEngine's Material and Shader (part of the engine this project's scripts run in): a material is a store of named property values; nothing is rendered.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Shader : Object
    {
        private static readonly Dictionary<string, Shader> Found = new Dictionary<string, Shader>();
        private static readonly List<string> Ids = new List<string>();

        public Shader(string shaderName)
        {
            name = shaderName;
        }

        public static Shader Find(string name)
        {
            Shader shader;
            if (!Found.TryGetValue(name, out shader))
            {
                shader = new Shader(name);
                Found[name] = shader;
            }
            return shader;
        }

        public static int PropertyToID(string name)
        {
            int index = Ids.IndexOf(name);
            if (index < 0)
            {
                Ids.Add(name);
                index = Ids.Count - 1;
            }
            return index + 1;
        }

        internal static string IdToName(int id)
        {
            return id >= 1 && id <= Ids.Count ? Ids[id - 1] : "#" + id;
        }
    }

    public class Material : Object
    {
        // Kept in lists (not a dictionary) so that a copied material gets its own values.
        private List<string> _names = new List<string>();
        private List<object> _values = new List<object>();
        private List<string> _keywords = new List<string>();

        public Shader shader;
        public int renderQueue = 2000;

        public Material(Shader shader)
        {
            this.shader = shader;
        }

        public Material(Material source)
        {
            shader = source.shader;
            renderQueue = source.renderQueue;
            name = source.name;
            CopyPropertiesFromMaterial(source);
        }

        public Color color
        {
            get { return Get("_Color", Color.white); }
            set { SetColor("_Color", value); }
        }

        public Texture mainTexture
        {
            get { return GetTexture("_MainTex"); }
            set { SetTexture("_MainTex", value); }
        }

        public Vector2 mainTextureOffset
        {
            get { return GetTextureOffset("_MainTex"); }
            set { SetTextureOffset("_MainTex", value); }
        }

        public Vector2 mainTextureScale
        {
            get { return GetTextureScale("_MainTex"); }
            set { SetTextureScale("_MainTex", value); }
        }

        private void Set(string name, object value)
        {
            int index = _names.IndexOf(name);
            if (index >= 0)
            {
                _values[index] = value;
            }
            else
            {
                _names.Add(name);
                _values.Add(value);
            }
        }

        private T Get<T>(string name, T fallback)
        {
            int index = _names.IndexOf(name);
            return index >= 0 && _values[index] is T ? (T)_values[index] : fallback;
        }

        public void CopyPropertiesFromMaterial(Material source)
        {
            for (int i = 0; i < source._names.Count; i++)
            {
                Set(source._names[i], source._values[i]);
            }
            _keywords = new List<string>(source._keywords);
        }

        public bool HasProperty(string name)
        {
            return _names.Contains(name);
        }

        public void EnableKeyword(string keyword)
        {
            if (!_keywords.Contains(keyword))
            {
                _keywords.Add(keyword);
            }
        }

        public void DisableKeyword(string keyword)
        {
            _keywords.Remove(keyword);
        }

        public bool IsKeywordEnabled(string keyword)
        {
            return _keywords.Contains(keyword);
        }

        public void SetFloat(string name, float value)
        {
            Set(name, value);
        }

        public void SetFloat(int nameID, float value)
        {
            Set(Shader.IdToName(nameID), value);
        }

        public float GetFloat(string name)
        {
            return Get(name, 0f);
        }

        public float GetFloat(int nameID)
        {
            return GetFloat(Shader.IdToName(nameID));
        }

        public void SetInt(string name, int value)
        {
            Set(name, (float)value);
        }

        public int GetInt(string name)
        {
            return (int)GetFloat(name);
        }

        public void SetColor(string name, Color value)
        {
            Set(name, value);
        }

        public void SetColor(int nameID, Color value)
        {
            Set(Shader.IdToName(nameID), value);
        }

        public Color GetColor(string name)
        {
            return Get(name, new Color(0f, 0f, 0f, 0f));
        }

        public Color GetColor(int nameID)
        {
            return GetColor(Shader.IdToName(nameID));
        }

        public void SetVector(string name, Vector4 value)
        {
            Set(name, value);
        }

        public Vector4 GetVector(string name)
        {
            return Get(name, new Vector4(0f, 0f, 0f, 0f));
        }

        public void SetTexture(string name, Texture value)
        {
            Set(name, value);
        }

        public Texture GetTexture(string name)
        {
            return Get<Texture>(name, null);
        }

        public void SetTextureOffset(string name, Vector2 value)
        {
            Set(name + "_ST.offset", value);
        }

        public Vector2 GetTextureOffset(string name)
        {
            return Get(name + "_ST.offset", Vector2.zero);
        }

        public void SetTextureScale(string name, Vector2 value)
        {
            Set(name + "_ST.scale", value);
        }

        public Vector2 GetTextureScale(string name)
        {
            return Get(name + "_ST.scale", Vector2.one);
        }
    }
}
