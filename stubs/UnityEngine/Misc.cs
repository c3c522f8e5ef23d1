// Plain stand-ins for small UnityEngine services (part of the engine this project's scripts run in): Graphics, ScreenCapture (writes a blank PNG), Projector, RenderSettings, profiler markers, and the offline WWW/Ping (no network: they report failure).
using System.IO;

namespace UnityEngine.Profiling
{
    public static class Profiler
    {
        public static void BeginSample(string name)
        {
        }

        public static void EndSample()
        {
        }
    }
}

namespace UnityEngine
{
    public static class Graphics
    {
        public static void Blit(Texture source, RenderTexture dest)
        {
        }

        public static void Blit(Texture source, RenderTexture dest, Material mat, int pass = -1)
        {
        }

        public static void Blit(Texture source, Material mat, int pass = -1)
        {
        }
    }

    public static class ScreenCapture
    {
        // Nothing is rendered, so the screenshot is a blank (transparent) image of the screen's size.
        public static void CaptureScreenshot(string filename, int superSize = 1)
        {
            int scale = superSize > 1 ? superSize : 1;
            File.WriteAllBytes(filename, Png.Encode(Screen.width * scale, Screen.height * scale, null));
        }

        public static Texture2D CaptureScreenshotAsTexture(int superSize = 1)
        {
            int scale = superSize > 1 ? superSize : 1;
            return new Texture2D(Screen.width * scale, Screen.height * scale, TextureFormat.RGBA32, false);
        }
    }

    public class Projector : Behaviour
    {
        public Material material;
        public bool orthographic;
        public float orthographicSize = 10f;
    }

    public static class RenderSettings
    {
        public static Color ambientLight = new Color(0.2f, 0.2f, 0.2f, 1f);
        public static bool fog;
        public static Color fogColor = Color.gray;
        public static float fogDensity = 0.01f;
        public static Material skybox;
    }

    public static class UISystemProfilerApi
    {
        public static void AddMarker(string name, Object obj)
        {
        }
    }

    // No network: the request finishes at once with an error.
    public class WWW : CustomYieldInstruction, System.IDisposable
    {
        public WWW(string url)
        {
            this.url = url;
        }

        public string url { get; private set; }
        public string error => "Cannot connect to destination host (no network)";
        public bool isDone => true;
        public string text => "";
        public byte[] bytes => new byte[0];
        public override bool keepWaiting => false;

        public void Dispose()
        {
        }
    }

    // No network: done at once, with no round-trip time.
    public sealed class Ping
    {
        public Ping(string address)
        {
            ip = address;
        }

        public string ip { get; private set; }
        public bool isDone => true;
        public int time => -1;

        public void DestroyPing()
        {
        }
    }
}
