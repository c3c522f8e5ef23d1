// Plain stand-in for UnityEngine's immediate-mode GUI (GUI, GUILayout, GUIStyle, GUIContent, GUISkin, Event) (part of the engine this project's scripts run in): nothing is drawn; buttons are never pressed and text fields return their input.
namespace UnityEngine
{
    public enum EventType
    {
        MouseDown = 0,
        MouseUp = 1,
        MouseMove = 2,
        MouseDrag = 3,
        KeyDown = 4,
        KeyUp = 5,
        ScrollWheel = 6,
        Repaint = 7,
        Layout = 8,
        Ignore = 11,
        Used = 12
    }

    // The current GUI event; its mouse position is the pointer in GUI coordinates (origin top-left).
    public class Event
    {
        public EventType type = EventType.Repaint;

        public static Event current => new Event();

        public Vector2 mousePosition
        {
            get
            {
                Vector3 mouse = Input.mousePosition;
                return new Vector2(mouse.x, Screen.height - mouse.y);
            }
        }
    }

    public class GUIContent
    {
        public string text = "";
        public Texture image;
        public string tooltip = "";

        public GUIContent()
        {
        }

        public GUIContent(string text)
        {
            this.text = text ?? "";
        }

        public GUIContent(Texture image)
        {
            this.image = image;
        }
    }

    public class GUIStyle
    {
        public int fontSize;

        public GUIStyle()
        {
        }

        public GUIStyle(GUIStyle other)
        {
            fontSize = other.fontSize;
        }

        // Rough text size: half the font size per character wide, one line high (13 px font by default).
        public Vector2 CalcSize(GUIContent content)
        {
            float size = fontSize > 0 ? fontSize : 13f;
            int length = content != null ? content.text.Length : 0;
            return new Vector2(length * size * 0.5f, size + 3f);
        }
    }

    public class GUISkin : ScriptableObject
    {
        public GUIStyle label = new GUIStyle();
        public GUIStyle box = new GUIStyle();
        public GUIStyle button = new GUIStyle();
        public GUIStyle textField = new GUIStyle();
    }

    public static class GUI
    {
        private static GUISkin _skin;

        public static Color color = Color.white;
        public static Color backgroundColor = Color.white;

        public static GUISkin skin
        {
            get
            {
                if (_skin == null)
                {
                    _skin = ScriptableObject.CreateInstance<GUISkin>();
                }
                return _skin;
            }
            set { _skin = value; }
        }

        public static void Label(Rect position, string text)
        {
        }

        public static void Label(Rect position, GUIContent content)
        {
        }

        public static void Box(Rect position, string text)
        {
        }

        public static void Box(Rect position, Texture image)
        {
        }

        public static void DrawTexture(Rect position, Texture image)
        {
        }

        public static bool Button(Rect position, string text)
        {
            return false;
        }

        public static string TextField(Rect position, string text)
        {
            return text;
        }
    }

    public sealed class GUILayoutOption
    {
    }

    public static class GUILayout
    {
        public static void Label(string text, params GUILayoutOption[] options)
        {
        }
    }
}
