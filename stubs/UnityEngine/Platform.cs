// Plain stand-in for UnityEngine's QualitySettings, SystemInfo and XR.XRSettings (part of the engine this project's scripts run in): quality levels as a table of data, device facts of this machine, no XR.
using System;
using System.Security.Cryptography;
using System.Text;

namespace UnityEngine
{
    public enum ShadowQuality
    {
        Disable = 0,
        HardOnly = 1,
        All = 2
    }

    public enum ShadowResolution
    {
        Low = 0,
        Medium = 1,
        High = 2,
        VeryHigh = 3
    }

    public static class QualitySettings
    {
        private struct Level
        {
            public string Name;
            public int TextureLimit;
            public int PixelLights;
            public ShadowQuality Shadows;
            public ShadowResolution ShadowRes;
            public float ShadowDistance;
            public int VSync;
            public int AntiAliasing;
            public float LodBias;

            public Level(string name, int textureLimit, int pixelLights, ShadowQuality shadows, ShadowResolution shadowRes, float shadowDistance, int vSync, int antiAliasing, float lodBias)
            {
                Name = name;
                TextureLimit = textureLimit;
                PixelLights = pixelLights;
                Shadows = shadows;
                ShadowRes = shadowRes;
                ShadowDistance = shadowDistance;
                VSync = vSync;
                AntiAliasing = antiAliasing;
                LodBias = lodBias;
            }
        }

        private static readonly Level[] s_Levels =
        {
            new Level("Very Low", 1, 0, ShadowQuality.Disable, ShadowResolution.Low, 15f, 0, 0, 0.3f),
            new Level("Low", 0, 0, ShadowQuality.HardOnly, ShadowResolution.Low, 20f, 0, 0, 0.4f),
            new Level("Medium", 0, 1, ShadowQuality.HardOnly, ShadowResolution.Medium, 40f, 1, 0, 0.7f),
            new Level("High", 0, 2, ShadowQuality.All, ShadowResolution.High, 70f, 1, 2, 1f),
            new Level("Very High", 0, 3, ShadowQuality.All, ShadowResolution.VeryHigh, 150f, 1, 4, 1.5f)
        };

        private static int s_Current = s_Levels.Length - 1;

        static QualitySettings()
        {
            Apply(s_Current);
        }

        public static string[] names
        {
            get
            {
                string[] result = new string[s_Levels.Length];
                for (int i = 0; i < result.Length; i++)
                {
                    result[i] = s_Levels[i].Name;
                }
                return result;
            }
        }

        public static int GetQualityLevel()
        {
            return s_Current;
        }

        // Switching level loads that level's values into the individual settings.
        public static void SetQualityLevel(int index, bool applyExpensiveChanges = true)
        {
            // applyExpensiveChanges is ignored here, unlike Unity, where passing false can defer
            // costly changes such as anti-aliasing until later.
            s_Current = Mathf.Clamp(index, 0, s_Levels.Length - 1);
            Apply(s_Current);
        }

        private static void Apply(int index)
        {
            Level l = s_Levels[index];
            masterTextureLimit = l.TextureLimit;
            pixelLightCount = l.PixelLights;
            shadows = l.Shadows;
            shadowResolution = l.ShadowRes;
            shadowDistance = l.ShadowDistance;
            vSyncCount = l.VSync;
            antiAliasing = l.AntiAliasing;
            lodBias = l.LodBias;
        }

        public static int masterTextureLimit { get; set; }
        public static int pixelLightCount { get; set; }
        public static ShadowQuality shadows { get; set; }
        public static ShadowResolution shadowResolution { get; set; }
        public static float shadowDistance { get; set; }
        public static int vSyncCount { get; set; }
        public static int antiAliasing { get; set; }
        public static float lodBias { get; set; }
    }

    public static class SystemInfo
    {
        private static string s_DeviceId;

        // Stable per machine and user: a hash of their names.
        public static string deviceUniqueIdentifier
        {
            get
            {
                if (s_DeviceId == null)
                {
                    using (SHA1 sha = SHA1.Create())
                    {
                        byte[] hash = sha.ComputeHash(Encoding.UTF8.GetBytes(Environment.MachineName + "/" + Environment.UserName));
                        StringBuilder sb = new StringBuilder();
                        foreach (byte b in hash)
                        {
                            sb.Append(b.ToString("x2"));
                        }
                        s_DeviceId = sb.ToString();
                    }
                }
                return s_DeviceId;
            }
        }

        public static string operatingSystem { get { return System.Runtime.InteropServices.RuntimeInformation.OSDescription; } }
        public static string deviceName { get { return Environment.MachineName; } }
        public static int processorCount { get { return Environment.ProcessorCount; } }
        /// <summary>
        /// A fixed name here, unlike Unity, which reports the name of the actual graphics card.
        /// </summary>
        public static string graphicsDeviceName { get { return "Null Device"; } }
        /// <summary>
        /// Always 0 here, unlike Unity, which reports the graphics card's memory in megabytes.
        /// </summary>
        public static int graphicsMemorySize { get { return 0; } }
        /// <summary>
        /// Here this is the memory the .NET garbage collector counts as available, in megabytes;
        /// Unity reports the machine's physical memory.
        /// </summary>
        public static int systemMemorySize { get { return (int)(GC.GetGCMemoryInfo().TotalAvailableMemoryBytes / (1024 * 1024)); } }
    }
}

namespace UnityEngine.XR
{
    public static class XRSettings
    {
        /// <summary>
        /// Read-only and always false here, unlike Unity, where the property can be set and reports
        /// whether XR is running.
        /// </summary>
        public static bool enabled { get { return false; } }
    }
}
