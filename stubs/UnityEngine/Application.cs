// Plain stand-in for UnityEngine's Application and PlayerPrefs (part of the engine this project's scripts run in): data folders from the environment, Quit ends the frame loop, prefs kept in a file.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace UnityEngine
{
    public enum RuntimePlatform
    {
        OSXEditor = 0,
        OSXPlayer = 1,
        WindowsPlayer = 2,
        WindowsEditor = 7,
        IPhonePlayer = 8,
        Android = 11,
        LinuxPlayer = 13,
        LinuxEditor = 16
    }

    public enum NetworkReachability
    {
        NotReachable = 0,
        ReachableViaCarrierDataNetwork = 1,
        ReachableViaLocalAreaNetwork = 2
    }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        public static event LogCallback logMessageReceived;

        internal static void RaiseLog(string condition, string stackTrace, LogType type)
        {
            LogCallback cb = logMessageReceived;
            if (cb != null)
            {
                cb(condition, stackTrace, type);
            }
        }

        public static string persistentDataPath
        {
            get
            {
                // Unity picks a fixed folder for each platform; this stub takes the GAME_DATA_PATH
                // environment variable or else a game-data folder under the temp directory, and
                // creates that folder on every read.
                string path = Environment.GetEnvironmentVariable("GAME_DATA_PATH");
                if (string.IsNullOrEmpty(path))
                {
                    path = Path.Combine(Path.GetTempPath(), "game-data");
                }
                Directory.CreateDirectory(path);
                return path;
            }
        }

        // The folder that holds the main code (the "Assets" folder in engine terms): the parent of its Resources folder.
        public static string dataPath
        {
            get
            {
                string res = Resources.ResourcesFolder;
                return res != null ? Path.GetDirectoryName(res) : AppContext.BaseDirectory;
            }
        }

        public static string streamingAssetsPath
        {
            get
            {
                string path = Environment.GetEnvironmentVariable("GAME_STREAMING_ASSETS");
                return string.IsNullOrEmpty(path) ? Path.Combine(dataPath, "StreamingAssets") : path;
            }
        }

        public static bool isPlaying
        {
            get { return true; }
        }

        public static bool isEditor
        {
            get { return false; }
        }

        public static bool isFocused
        {
            get { return true; }
        }

        /// <summary>
        /// This is always LinuxPlayer whatever the host is, where Unity reports the platform that
        /// is actually running.
        /// </summary>
        public static RuntimePlatform platform
        {
            get { return RuntimePlatform.LinuxPlayer; }
        }

        /// <summary>
        /// Unity only reads version, productName and companyName from the build's settings, with no
        /// setter; here they are fixed defaults that any code may set.
        /// </summary>
        public static string version { get; set; } = "1.0";

        public static string productName { get; set; } = "Game";

        public static string companyName { get; set; } = "Company";

        public static string identifier { get; set; } = "com.company.game";

        public static SystemLanguage systemLanguage { get; set; } = SystemLanguage.English;

        public static NetworkReachability internetReachability
        {
            // This is always NotReachable, where Unity reports the device's current network state.
            get { return NetworkReachability.NotReachable; }
        }

        public static int targetFrameRate { get; set; } = -1;

        public static bool runInBackground { get; set; }

        public static void Quit()
        {
            Quit(0);
        }

        public static void Quit(int exitCode)
        {
            // The stub logs the call and then asks the frame loop to stop, where Unity closes the
            // player.
            Debug.Log("Application.Quit(" + exitCode + ")");
            EngineLoop.RequestQuit();
        }

        public static void OpenURL(string url)
        {
            // The stub only logs the address, where Unity opens it with the system's handler.
            Debug.Log("Application.OpenURL: " + url);
        }
    }

    public enum SystemLanguage
    {
        Chinese = 6,
        English = 10,
        French = 14,
        German = 15,
        Italian = 21,
        Japanese = 22,
        Korean = 23,
        Polish = 27,
        Portuguese = 28,
        Russian = 30,
        Spanish = 34,
        Turkish = 37,
        Unknown = 42
    }

    // Kept as "key<TAB>type<TAB>value" lines in a file under persistentDataPath.
    public static class PlayerPrefs
    {
        private static Dictionary<string, KeyValuePair<char, string>> s_Values;

        private static string FilePath
        {
            get { return Path.Combine(Application.persistentDataPath, "playerprefs.txt"); }
        }

        private static Dictionary<string, KeyValuePair<char, string>> Values
        {
            get
            {
                if (s_Values == null)
                {
                    s_Values = new Dictionary<string, KeyValuePair<char, string>>();
                    if (File.Exists(FilePath))
                    {
                        foreach (string line in File.ReadAllLines(FilePath))
                        {
                            string[] parts = line.Split('\t');
                            if (parts.Length == 3 && parts[1].Length == 1)
                            {
                                s_Values[Unescape(parts[0])] = new KeyValuePair<char, string>(parts[1][0], Unescape(parts[2]));
                            }
                        }
                    }
                }
                return s_Values;
            }
        }

        private static string Escape(string s)
        {
            return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r");
        }

        private static string Unescape(string s)
        {
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            for (int i = 0; i < s.Length; i++)
            {
                if (s[i] == '\\' && i + 1 < s.Length)
                {
                    char n = s[++i];
                    sb.Append(n == 't' ? '\t' : n == 'n' ? '\n' : n == 'r' ? '\r' : n);
                }
                else
                {
                    sb.Append(s[i]);
                }
            }
            return sb.ToString();
        }

        private static void Set(string key, char type, string value)
        {
            Values[key] = new KeyValuePair<char, string>(type, value);
            // Every set rewrites the whole file at once, where Unity keeps changes in memory until
            // Save or quit.
            Save();
        }

        public static bool HasKey(string key)
        {
            return Values.ContainsKey(key);
        }

        public static void SetInt(string key, int value)
        {
            Set(key, 'i', value.ToString(CultureInfo.InvariantCulture));
        }

        public static void SetFloat(string key, float value)
        {
            Set(key, 'f', value.ToString("R", CultureInfo.InvariantCulture));
        }

        public static void SetString(string key, string value)
        {
            Set(key, 's', value ?? "");
        }

        public static int GetInt(string key, int defaultValue = 0)
        {
            KeyValuePair<char, string> v;
            int result;
            return Values.TryGetValue(key, out v) && v.Key == 'i' && int.TryParse(v.Value, NumberStyles.Integer, CultureInfo.InvariantCulture, out result) ? result : defaultValue;
        }

        public static float GetFloat(string key, float defaultValue = 0f)
        {
            KeyValuePair<char, string> v;
            float result;
            return Values.TryGetValue(key, out v) && v.Key == 'f' && float.TryParse(v.Value, NumberStyles.Float, CultureInfo.InvariantCulture, out result) ? result : defaultValue;
        }

        public static string GetString(string key, string defaultValue = "")
        {
            KeyValuePair<char, string> v;
            return Values.TryGetValue(key, out v) && v.Key == 's' ? v.Value : defaultValue;
        }

        public static void DeleteKey(string key)
        {
            if (Values.Remove(key))
            {
                Save();
            }
        }

        public static void DeleteAll()
        {
            Values.Clear();
            Save();
        }

        public static void Save()
        {
            List<string> lines = new List<string>();
            foreach (KeyValuePair<string, KeyValuePair<char, string>> pair in Values)
            {
                lines.Add(Escape(pair.Key) + "\t" + pair.Value.Key + "\t" + Escape(pair.Value.Value));
            }
            File.WriteAllLines(FilePath, lines);
        }

        internal static void ResetInternal()
        {
            s_Values = null;
        }
    }
}
