// Plain stand-in for UnityEngine's Screen, Resolution, FullScreenMode and Display (part of the engine this project's scripts run in): a 1920x1080 window by default whose size the host can set; the window mode is kept between starts.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum FullScreenMode
    {
        ExclusiveFullScreen = 0,
        FullScreenWindow = 1,
        MaximizedWindow = 2,
        Windowed = 3
    }

    public struct Resolution
    {
        public int width { get; set; }
        public int height { get; set; }
        public int refreshRate { get; set; }

        public override string ToString()
        {
            return width + " x " + height + " @ " + refreshRate + "Hz";
        }
    }

    public static class Screen
    {
        private static int s_Width = 1920;
        private static int s_Height = 1080;
        private static Resolution s_Display = new Resolution { width = 1920, height = 1080, refreshRate = 60 };

        public static int width { get { return s_Width; } }
        public static int height { get { return s_Height; } }
        public static float dpi { get; set; } = 96f;
        // The window mode, kept between starts as the engine keeps it (in the player prefs).
        public static FullScreenMode fullScreenMode
        {
            get { return (FullScreenMode)PlayerPrefs.GetInt("Screenmanager Fullscreen mode", (int)FullScreenMode.FullScreenWindow); }
            set { PlayerPrefs.SetInt("Screenmanager Fullscreen mode", (int)value); }
        }

        public static bool fullScreen
        {
            get { return fullScreenMode != FullScreenMode.Windowed; }
            set { fullScreenMode = value ? FullScreenMode.FullScreenWindow : FullScreenMode.Windowed; }
        }

        // In full screen the current resolution is the window's; windowed it is the display's.
        public static Resolution currentResolution
        {
            get
            {
                if (fullScreen)
                {
                    return new Resolution { width = s_Width, height = s_Height, refreshRate = s_Display.refreshRate };
                }
                return s_Display;
            }
        }

        // The display modes up to the display's size, smallest first.
        public static Resolution[] resolutions
        {
            get
            {
                int[,] sizes = { { 800, 600 }, { 1024, 768 }, { 1280, 720 }, { 1280, 1024 }, { 1366, 768 }, { 1600, 900 }, { 1920, 1080 }, { 2560, 1440 }, { 3840, 2160 } };
                List<Resolution> list = new List<Resolution>();
                for (int i = 0; i < sizes.GetLength(0); i++)
                {
                    if (sizes[i, 0] <= s_Display.width && sizes[i, 1] <= s_Display.height)
                    {
                        list.Add(new Resolution { width = sizes[i, 0], height = sizes[i, 1], refreshRate = s_Display.refreshRate });
                    }
                }
                return list.ToArray();
            }
        }

        // Host API: sets the window size directly (as a window resize would).
        public static void SetSize(int newWidth, int newHeight)
        {
            s_Width = newWidth;
            s_Height = newHeight;
        }

        // Host API: sets the display's native mode (what currentResolution answers when windowed).
        public static void SetDisplayResolution(int displayWidth, int displayHeight, int refreshRate)
        {
            s_Display = new Resolution { width = displayWidth, height = displayHeight, refreshRate = refreshRate };
            Display.main.SetSystemSize(displayWidth, displayHeight);
        }

        public static void SetResolution(int newWidth, int newHeight, bool fullscreen)
        {
            SetResolution(newWidth, newHeight, fullscreen ? FullScreenMode.FullScreenWindow : FullScreenMode.Windowed);
        }

        public static void SetResolution(int newWidth, int newHeight, bool fullscreen, int preferredRefreshRate)
        {
            SetResolution(newWidth, newHeight, fullscreen);
        }

        public static void SetResolution(int newWidth, int newHeight, FullScreenMode mode)
        {
            s_Width = newWidth;
            s_Height = newHeight;
            fullScreenMode = mode;
        }

        public static void SetResolution(int newWidth, int newHeight, FullScreenMode mode, int preferredRefreshRate)
        {
            SetResolution(newWidth, newHeight, mode);
        }
    }

    public class Display
    {
        private static readonly Display s_Main = new Display();

        public static Display[] displays { get; private set; } = { s_Main };
        public static Display main { get { return s_Main; } }

        public int systemWidth { get; private set; } = 1920;
        public int systemHeight { get; private set; } = 1080;
        public int renderingWidth { get { return this == s_Main ? Screen.width : systemWidth; } }
        public int renderingHeight { get { return this == s_Main ? Screen.height : systemHeight; } }
        public bool active { get; private set; } = true;

        internal void SetSystemSize(int w, int h)
        {
            systemWidth = w;
            systemHeight = h;
        }

        public void Activate()
        {
            active = true;
        }

        public void Activate(int width, int height, int refreshRate)
        {
            active = true;
        }
    }
}
