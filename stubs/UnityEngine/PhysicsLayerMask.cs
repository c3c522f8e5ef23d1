// Plain stand-in for UnityEngine's LayerMask (part of the engine this project's scripts run in): a bit mask of layers plus the fixed table of the engine's and this project's layer names.
namespace UnityEngine
{
    public struct LayerMask
    {
        // Built-in engine layers plus the project's named layers at the slots its scripts refer to by number.
        private static readonly string[] layerNames = BuildNames();

        private static string[] BuildNames()
        {
            string[] names = new string[32];
            names[0] = "Default";
            names[1] = "TransparentFX";
            names[2] = "Ignore Raycast";
            names[4] = "Water";
            names[5] = "UI";
            names[9] = "floor";
            names[12] = "Regions";
            names[16] = "Persons";
            names[17] = "SpecialBuildings";
            names[20] = "Recieve DirectionalLight";
            names[31] = "CameraCollider";
            for (int i = 0; i < 32; i++)
            {
                if (names[i] == null) names[i] = "";
            }
            return names;
        }

        private int m_Mask;

        public int value { get { return m_Mask; } set { m_Mask = value; } }

        public static implicit operator int(LayerMask mask) { return mask.m_Mask; }

        public static implicit operator LayerMask(int intVal)
        {
            LayerMask mask;
            mask.m_Mask = intVal;
            return mask;
        }

        public static string LayerToName(int layer)
        {
            if (layer < 0 || layer > 31) return "";
            return layerNames[layer];
        }

        public static int NameToLayer(string layerName)
        {
            if (string.IsNullOrEmpty(layerName)) return -1;
            for (int i = 0; i < 32; i++)
            {
                if (layerNames[i] == layerName) return i;
            }
            return -1;
        }

        public static int GetMask(params string[] layerNames)
        {
            if (layerNames == null) return 0;
            int mask = 0;
            foreach (string name in layerNames)
            {
                int layer = NameToLayer(name);
                if (layer != -1) mask |= 1 << layer;
            }
            return mask;
        }
    }
}
