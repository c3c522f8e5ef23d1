/*
 * Serializes objects with Unity's JsonUtility to pretty-printed JSON and stores or reads them
 * through FileHelper, appending ".json" to every name given. LoadJson passes on FileHelper's null
 * for a missing or unreadable file. LoadJsonOverwrite fills an existing object instead of creating
 * a new one.
 */
using UnityEngine;

namespace Cult.Helper
{
    public static class JsonHelper
    {
        public static void SaveJson<T>(string name, T obj)
        {
            string json = Serialize(obj);
            FileHelper.SaveFile($"{name}.json", json);
        }

        /// <summary>
        /// Returns before the file is written, since FileHelper.SaveFileAsync is async void.
        /// </summary>
        public static void SaveJsonAsync<T>(string name, T obj)
        {
            string json = Serialize(obj);
            FileHelper.SaveFileAsync($"{name}.json", json);
        }

        public static string Serialize<T>(T obj)
        {
            return JsonUtility.ToJson(obj, true);
        }

        public static T LoadJson<T>(string name)
        {
            var json = FileHelper.ReadAllText($"{name}.json");
            return Deserialize<T>(json);
        }

        public static T Deserialize<T>(string json)
        {
            return JsonUtility.FromJson<T>(json);
        }

        public static void LoadJsonOverwrite<T>(string name, T t)
        {
            var json = FileHelper.ReadAllText($"{name}.json");
            DeserializeOverwrite(json, t);
        }

        /// <summary>
        /// Fields missing from the JSON keep their current values in t.
        /// </summary>
        public static void DeserializeOverwrite<T>(string json, T t)
        {
            JsonUtility.FromJsonOverwrite(json, t);
        }

        public static bool JsonExists(string name)
        {
            return FileHelper.FileExists($"{name}.json");
        }
    }
}
