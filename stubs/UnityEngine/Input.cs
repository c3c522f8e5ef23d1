// Plain stand-in for UnityEngine's Input (part of the engine this project's scripts run in): keyboard, mouse and touch state set by the host or tests through a small public API; per-frame flags clear at each frame end.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum TouchPhase
    {
        Began = 0,
        Moved = 1,
        Stationary = 2,
        Ended = 3,
        Canceled = 4
    }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 rawPosition { get; set; }
        public Vector2 deltaPosition { get; set; }
        public float deltaTime { get; set; }
        public int tapCount { get; set; }
        public TouchPhase phase { get; set; }
        public float pressure { get; set; }
    }

    public static class Input
    {
        private static readonly HashSet<KeyCode> s_Held = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> s_Down = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> s_Up = new HashSet<KeyCode>();
        private static readonly List<Touch> s_Touches = new List<Touch>();
        private static Vector3 s_MousePosition;
        private static Vector3 s_FrameStartMouse;
        private static Vector2 s_Scroll;
        private static string s_InputString = "";
        private static Dictionary<string, KeyCode> s_Names;

        static Input()
        {
            EngineLoop.FrameEnded += EndFrame;
            EngineLoop.ResetHooks += ResetAll;
        }

        // ---- host / test API ----

        // Key goes down this frame and stays held until released.
        public static void PressKey(KeyCode key)
        {
            if (key == KeyCode.None || !s_Held.Add(key))
            {
                return;
            }
            s_Down.Add(key);
            char ch = CharOf(key);
            if (ch != '\0')
            {
                s_InputString += ch;
            }
        }

        // Key goes up this frame.
        public static void ReleaseKey(KeyCode key)
        {
            if (s_Held.Remove(key))
            {
                s_Up.Add(key);
            }
        }

        public static void SetMouseButton(int button, bool down)
        {
            KeyCode key = KeyCode.Mouse0 + button;
            if (down)
            {
                PressKey(key);
            }
            else
            {
                ReleaseKey(key);
            }
        }

        // A button is held while a click's down, up and click events are delivered (EventSystem.Click): what
        // handlers read of the held state then is what they would read between a real press and release.
        internal static bool HoldMouseButton(int button, bool held)
        {
            return held ? s_Held.Add(KeyCode.Mouse0 + button) : s_Held.Remove(KeyCode.Mouse0 + button);
        }

        public static void SetMousePosition(Vector3 position)
        {
            s_MousePosition = position;
        }

        public static void SetScroll(Vector2 delta)
        {
            s_Scroll = delta;
        }

        public static void SetTouches(params Touch[] touches)
        {
            s_Touches.Clear();
            if (touches != null)
            {
                s_Touches.AddRange(touches);
            }
        }

        public static void ResetAll()
        {
            s_Held.Clear();
            s_Down.Clear();
            s_Up.Clear();
            s_Touches.Clear();
            s_MousePosition = Vector3.zero;
            s_FrameStartMouse = Vector3.zero;
            s_Scroll = Vector2.zero;
            s_InputString = "";
        }

        // Called by EngineLoop.FrameEnded: clears this frame's down/up flags, scroll and typed text.
        public static void EndFrame()
        {
            s_Down.Clear();
            s_Up.Clear();
            s_Scroll = Vector2.zero;
            s_InputString = "";
            s_FrameStartMouse = s_MousePosition;
        }

        // ---- engine API ----

        public static bool GetKey(KeyCode key) { return s_Held.Contains(key); }
        public static bool GetKeyDown(KeyCode key) { return s_Down.Contains(key); }
        public static bool GetKeyUp(KeyCode key) { return s_Up.Contains(key); }
        public static bool GetKey(string name) { return GetKey(KeyFromName(name)); }
        public static bool GetKeyDown(string name) { return GetKeyDown(KeyFromName(name)); }
        public static bool GetKeyUp(string name) { return GetKeyUp(KeyFromName(name)); }
        public static bool GetMouseButton(int button) { return GetKey(KeyCode.Mouse0 + button); }
        public static bool GetMouseButtonDown(int button) { return GetKeyDown(KeyCode.Mouse0 + button); }
        public static bool GetMouseButtonUp(int button) { return GetKeyUp(KeyCode.Mouse0 + button); }
        public static bool anyKey { get { return s_Held.Count > 0; } }
        public static bool anyKeyDown { get { return s_Down.Count > 0; } }
        public static Vector3 mousePosition { get { return s_MousePosition; } }
        public static Vector2 mouseScrollDelta { get { return s_Scroll; } }
        public static string inputString { get { return s_InputString; } }
        public static bool mousePresent { get { return true; } }
        public static bool touchSupported { get { return false; } }
        public static bool multiTouchEnabled { get; set; } = true;
        public static int touchCount { get { return s_Touches.Count; } }
        public static Touch[] touches { get { return s_Touches.ToArray(); } }

        public static Touch GetTouch(int index)
        {
            if (index < 0 || index >= s_Touches.Count)
            {
                throw new ArgumentException("Index out of bounds.");
            }
            return s_Touches[index];
        }

        // Axes as the default input settings define them; keyboard axes answer their raw value.
        public static float GetAxisRaw(string axisName)
        {
            switch (axisName)
            {
                case "Horizontal":
                    return KeyAxis(KeyCode.D, KeyCode.RightArrow, KeyCode.A, KeyCode.LeftArrow);
                case "Vertical":
                    return KeyAxis(KeyCode.W, KeyCode.UpArrow, KeyCode.S, KeyCode.DownArrow);
                case "Mouse X":
                    return (s_MousePosition.x - s_FrameStartMouse.x) * 0.1f;
                case "Mouse Y":
                    return (s_MousePosition.y - s_FrameStartMouse.y) * 0.1f;
                case "Mouse ScrollWheel":
                    return s_Scroll.y * 0.1f;
                default:
                    throw new ArgumentException("Input Axis " + axisName + " is not setup.");
            }
        }

        public static float GetAxis(string axisName)
        {
            return GetAxisRaw(axisName);
        }

        private static float KeyAxis(KeyCode pos, KeyCode altPos, KeyCode neg, KeyCode altNeg)
        {
            float v = 0f;
            if (GetKey(pos) || GetKey(altPos))
            {
                v += 1f;
            }
            if (GetKey(neg) || GetKey(altNeg))
            {
                v -= 1f;
            }
            return v;
        }

        public static bool GetButton(string buttonName) { return AnyOf(ButtonKeys(buttonName), s_Held); }
        public static bool GetButtonDown(string buttonName) { return AnyOf(ButtonKeys(buttonName), s_Down); }
        public static bool GetButtonUp(string buttonName) { return AnyOf(ButtonKeys(buttonName), s_Up); }

        private static KeyCode[] ButtonKeys(string buttonName)
        {
            switch (buttonName)
            {
                case "Fire1": return new[] { KeyCode.LeftControl, KeyCode.Mouse0 };
                case "Fire2": return new[] { KeyCode.LeftAlt, KeyCode.Mouse1 };
                case "Fire3": return new[] { KeyCode.LeftShift, KeyCode.Mouse2 };
                case "Jump": return new[] { KeyCode.Space };
                case "Submit": return new[] { KeyCode.Return, KeyCode.KeypadEnter, KeyCode.Space };
                case "Cancel": return new[] { KeyCode.Escape };
                default: throw new ArgumentException("Input Button " + buttonName + " is not setup.");
            }
        }

        private static bool AnyOf(KeyCode[] keys, HashSet<KeyCode> set)
        {
            foreach (KeyCode k in keys)
            {
                if (set.Contains(k))
                {
                    return true;
                }
            }
            return false;
        }

        private static char CharOf(KeyCode key)
        {
            int v = (int)key;
            if (v >= 32 && v <= 126)
            {
                return (char)v;
            }
            if (key >= KeyCode.Keypad0 && key <= KeyCode.Keypad9)
            {
                return (char)('0' + (key - KeyCode.Keypad0));
            }
            if (key == KeyCode.Return || key == KeyCode.KeypadEnter)
            {
                return '\n';
            }
            if (key == KeyCode.Backspace)
            {
                return '\b';
            }
            return '\0';
        }

        // Key names as the engine spells them ("a", "1", "[1]", "left shift", "up", "f1", "mouse 0", ...).
        private static KeyCode KeyFromName(string name)
        {
            if (s_Names == null)
            {
                s_Names = BuildNames();
            }
            KeyCode key;
            if (name == null || !s_Names.TryGetValue(name.ToLowerInvariant(), out key))
            {
                throw new ArgumentException("Input Key named: " + name + " is unknown");
            }
            return key;
        }

        private static Dictionary<string, KeyCode> BuildNames()
        {
            Dictionary<string, KeyCode> d = new Dictionary<string, KeyCode>();
            for (int v = 33; v <= 126; v++)
            {
                if (v < 65 || v > 90)
                {
                    d[((char)v).ToString()] = (KeyCode)v;
                }
            }
            for (int i = 0; i <= 9; i++)
            {
                d["[" + i + "]"] = KeyCode.Keypad0 + i;
            }
            for (int i = 1; i <= 15; i++)
            {
                d["f" + i] = KeyCode.F1 + (i - 1);
            }
            for (int i = 0; i <= 6; i++)
            {
                d["mouse " + i] = KeyCode.Mouse0 + i;
            }
            for (int i = 0; i < 20; i++)
            {
                d["joystick button " + i] = KeyCode.JoystickButton0 + i;
                for (int j = 1; j <= 8; j++)
                {
                    d["joystick " + j + " button " + i] = KeyCode.JoystickButton0 + 20 * j + i;
                }
            }
            string[] pairs =
            {
                "backspace", "Backspace", "tab", "Tab", "clear", "Clear", "return", "Return", "pause", "Pause",
                "escape", "Escape", "space", "Space", "delete", "Delete", "[.]", "KeypadPeriod", "[/]", "KeypadDivide",
                "[*]", "KeypadMultiply", "[-]", "KeypadMinus", "[+]", "KeypadPlus", "enter", "KeypadEnter", "equals", "KeypadEquals",
                "up", "UpArrow", "down", "DownArrow", "right", "RightArrow", "left", "LeftArrow", "insert", "Insert",
                "home", "Home", "end", "End", "page up", "PageUp", "page down", "PageDown", "numlock", "Numlock",
                "caps lock", "CapsLock", "scroll lock", "ScrollLock", "right shift", "RightShift", "left shift", "LeftShift",
                "right ctrl", "RightControl", "left ctrl", "LeftControl", "right alt", "RightAlt", "left alt", "LeftAlt",
                "right cmd", "RightCommand", "left cmd", "LeftCommand", "left super", "LeftWindows", "right super", "RightWindows",
                "alt gr", "AltGr", "help", "Help", "print screen", "Print", "sys req", "SysReq", "break", "Break", "menu", "Menu"
            };
            for (int i = 0; i < pairs.Length; i += 2)
            {
                d[pairs[i]] = (KeyCode)Enum.Parse(typeof(KeyCode), pairs[i + 1]);
            }
            return d;
        }
    }

    public enum CursorLockMode
    {
        None = 0,
        Locked = 1,
        Confined = 2
    }

    public static class Cursor
    {
        public static bool visible { get; set; } = true;
        public static CursorLockMode lockState { get; set; }
    }
}
