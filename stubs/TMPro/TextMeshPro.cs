// Plain stand-in for TextMesh Pro's TMP_Text, TextMeshPro and TextAlignmentOptions (a Unity text-rendering package): text and alignment are kept and returned; nothing is rendered.
using UnityEngine.UI;

namespace TMPro
{
    public enum TextAlignmentOptions
    {
        TopLeft,
        Center
    }

    public class TMP_Text : Graphic
    {
        private string m_Text = string.Empty;

        public virtual string text
        {
            get { return m_Text; }
            set { m_Text = value ?? string.Empty; }
        }

        public TextAlignmentOptions alignment { get; set; }
    }

    public class TextMeshPro : TMP_Text
    {
    }
}
