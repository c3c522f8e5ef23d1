// Plain stand-in for Easy Save 3 (ES3, ES3Settings, ES3File; save-file library, not available here):
// a real key-value save file. Values are serialized with Newtonsoft.Json, one JSON object per file
// (key -> value), read when the ES3File is opened and written by Sync. Paths are relative to
// Application.persistentDataPath unless rooted. The encryption setting is kept but the file is always
// written plain; files of the original library cannot be read.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;

public static class ES3
{
    public enum EncryptionType
    {
        None
    }
}

public class ES3Settings
{
    public string path = "SaveFile.es3";

    /// <summary>Kept only: files are written unencrypted.</summary>
    public ES3.EncryptionType encryptionType = ES3.EncryptionType.None;

    internal string FullPath
    {
        get { return Path.IsPathRooted(path) ? path : Path.Combine(Application.persistentDataPath, path); }
    }
}

public class ES3File
{
    private static readonly JsonSerializer Serializer = JsonSerializer.Create(new JsonSerializerSettings
    {
        Converters = new List<JsonConverter> { new ES3UnityStructConverter() }
    });

    private readonly ES3Settings _settings;
    private readonly Dictionary<string, JToken> _entries = new Dictionary<string, JToken>();

    /// <summary>Opens the file at settings.path if it exists; a missing file is empty. A damaged file throws.</summary>
    public ES3File(ES3Settings settings)
    {
        _settings = settings;
        string fullPath = settings.FullPath;
        if (File.Exists(fullPath))
        {
            string text = File.ReadAllText(fullPath);
            if (text.Trim().Length > 0)
            {
                // Strings that look like dates stay strings; Load<DateTime> still parses them.
                JsonTextReader reader = new JsonTextReader(new StringReader(text)) { DateParseHandling = DateParseHandling.None };
                foreach (JProperty property in JObject.Load(reader).Properties())
                {
                    _entries[property.Name] = property.Value;
                }
            }
        }
    }

    public void Save<T>(string key, T value)
    {
        object boxed = value;
        Transform transform = boxed as Transform;
        if (boxed is Transform && transform == null)
        {
            // A destroyed Transform is saved as null.
            _entries[key] = JValue.CreateNull();
        }
        else if (transform != null)
        {
            _entries[key] = JToken.FromObject(new TransformData
            {
                name = transform.name,
                position = transform.position,
                rotation = transform.rotation,
                localScale = transform.localScale
            }, Serializer);
        }
        else
        {
            _entries[key] = value == null ? JValue.CreateNull() : JToken.FromObject(value, Serializer);
        }
    }

    /// <summary>Throws KeyNotFoundException for a missing key. A Transform loads into a new GameObject.</summary>
    public T Load<T>(string key)
    {
        JToken token;
        if (!_entries.TryGetValue(key, out token))
        {
            throw new KeyNotFoundException("Key \"" + key + "\" was not found in file \"" + _settings.path + "\".");
        }
        return FromToken<T>(token, default(T));
    }

    /// <summary>Returns defaultValue for a missing key. A Transform loads into the given one.</summary>
    public T Load<T>(string key, T defaultValue)
    {
        JToken token;
        if (!_entries.TryGetValue(key, out token))
        {
            return defaultValue;
        }
        return FromToken(token, defaultValue);
    }

    public bool KeyExists(string key)
    {
        return _entries.ContainsKey(key);
    }

    /// <summary>Writes every key to the file, creating its folder if needed.</summary>
    public void Sync()
    {
        JObject root = new JObject();
        foreach (KeyValuePair<string, JToken> entry in _entries)
        {
            root[entry.Key] = entry.Value;
        }
        string fullPath = _settings.FullPath;
        string folder = Path.GetDirectoryName(fullPath);
        if (!string.IsNullOrEmpty(folder))
        {
            Directory.CreateDirectory(folder);
        }
        File.WriteAllText(fullPath, root.ToString(Formatting.Indented));
    }

    private static T FromToken<T>(JToken token, T existing)
    {
        if (typeof(Transform).IsAssignableFrom(typeof(T)))
        {
            TransformData data = token.ToObject<TransformData>(Serializer);
            Transform target = existing as Transform;
            if (data == null)
            {
                return existing;
            }
            if (target == null)
            {
                target = new GameObject(data.name).transform;
            }
            target.name = data.name;
            target.position = data.position;
            target.rotation = data.rotation;
            target.localScale = data.localScale;
            return (T)(object)target;
        }
        return token.ToObject<T>(Serializer);
    }

    private class TransformData
    {
        public string name;
        public Vector3 position;
        public Quaternion rotation;
        public Vector3 localScale;
    }
}

/// <summary>
/// Writes Unity's vector, quaternion and colour structs as their public fields only (x,y,z,w /
/// r,g,b,a); their computed properties (normalized, ...) would otherwise be followed without end.
/// </summary>
internal class ES3UnityStructConverter : JsonConverter
{
    public override bool CanConvert(Type objectType)
    {
        return objectType == typeof(Vector2) || objectType == typeof(Vector3) || objectType == typeof(Vector4)
            || objectType == typeof(Quaternion) || objectType == typeof(Color);
    }

    public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
    {
        writer.WriteStartObject();
        foreach (FieldInfo field in value.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
        {
            writer.WritePropertyName(field.Name);
            writer.WriteValue((float)field.GetValue(value));
        }
        writer.WriteEndObject();
    }

    public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
    {
        JObject fields = JObject.Load(reader);
        object result = Activator.CreateInstance(objectType);
        foreach (FieldInfo field in objectType.GetFields(BindingFlags.Public | BindingFlags.Instance))
        {
            JToken token = fields[field.Name];
            if (token != null)
            {
                field.SetValue(result, token.ToObject<float>());
            }
        }
        return result;
    }
}

// Imported by a few files; none of their types is used.
namespace ES3Types
{
}

namespace ES3Internal
{
}
