// Plain stand-in for UnityEngine.UI's Graphic, Image, RawImage and Text (part of Unity's UI package): plain holders of what is drawn; nothing is drawn, and a cross-fade sets its end tint on the CanvasRenderer at once.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform), typeof(CanvasRenderer))]
    public abstract class Graphic : UIBehaviour
    {
        private Color m_Color = Color.white;

        public CanvasRenderer canvasRenderer
        {
            get { return GetComponent<CanvasRenderer>(); }
        }

        public virtual Color color
        {
            get { return m_Color; }
            set { m_Color = value; }
        }

        private Material m_Material;
        private static Material s_DefaultGraphicMaterial;

        // The engine's one shared UI material, which a graphic with no material of its own draws with (and hands out).
        public static Material defaultGraphicMaterial
        {
            get { return s_DefaultGraphicMaterial ?? (s_DefaultGraphicMaterial = new Material(Shader.Find("UI/Default"))); }
        }

        public virtual Material defaultMaterial
        {
            get { return defaultGraphicMaterial; }
        }

        public virtual Material material
        {
            get { return m_Material != null ? m_Material : defaultMaterial; }
            set { m_Material = value; }
        }

        // The renderer tint (multiplied with color when drawn) takes the target at once; without useAlpha its alpha is kept.
        public virtual void CrossFadeColor(Color targetColor, float duration, bool ignoreTimeScale, bool useAlpha)
        {
            CanvasRenderer renderer = canvasRenderer;
            if (renderer == null)
            {
                return;
            }
            if (!useAlpha)
            {
                targetColor.a = renderer.GetColor().a;
            }
            renderer.SetColor(targetColor);
        }

        public virtual void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale)
        {
            CanvasRenderer renderer = canvasRenderer;
            if (renderer == null)
            {
                return;
            }
            Color tint = renderer.GetColor();
            tint.a = alpha;
            renderer.SetColor(tint);
        }
    }

    public class Image : Graphic
    {
        private float m_FillAmount = 1f;

        public Sprite sprite { get; set; }

        public float fillAmount
        {
            get { return m_FillAmount; }
            set { m_FillAmount = value < 0f ? 0f : value > 1f ? 1f : value; }
        }

        public float alphaHitTestMinimumThreshold { get; set; }
    }

    public class RawImage : Graphic
    {
        public Texture texture { get; set; }
    }

    public class Text : Graphic
    {
        private string m_Text = string.Empty;

        public virtual string text
        {
            get { return m_Text; }
            set { m_Text = value ?? string.Empty; }
        }

        public int fontSize { get; set; } = 14;

        public Font font { get; set; }
    }
}
