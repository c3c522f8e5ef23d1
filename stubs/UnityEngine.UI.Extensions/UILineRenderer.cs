// Plain stand-in for UnityEngine.UI.Extensions' UILineRenderer (a community add-on for Unity's UI package): the line's points are kept and returned; nothing is drawn.
namespace UnityEngine.UI.Extensions
{
    public class UILineRenderer : Graphic
    {
        public Vector2[] Points { get; set; }
    }
}
