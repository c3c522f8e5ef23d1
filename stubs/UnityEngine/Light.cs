// Plain stand-in for UnityEngine's Light (part of the engine this project's scripts run in): a data holder, nothing is lit.
namespace UnityEngine
{
    public enum LightType
    {
        Spot,
        Directional,
        Point,
        Area
    }

    public enum LightShadows
    {
        None,
        Hard,
        Soft
    }

    public class Light : Behaviour
    {
        public LightType type = LightType.Point;
        public Color color = Color.white;
        public float intensity = 1f;
        public float range = 10f;
        public LightShadows shadows = LightShadows.None;
        public int cullingMask = -1;
    }
}
