/*
 * Writes a fill amount into two shader properties of this object's material, each of which can be
 * switched on or off.
 */
using UnityEngine;

namespace Cult
{
    public class UpgradeFill : MonoBehaviour
    {
        public new Renderer renderer;

        private Material circleMat;
        public string fillPropertyName = "node_862";
        public string thicknessPropertyName = "node_5742";

        public bool fillCenter = true;
        public bool fillCircle = true;

        void Awake()
        {
            if (renderer != null)
            {
                // Takes a per-object material instance, so other renderers sharing the material
                // are unaffected.
                circleMat = renderer.material;
            }
        }

        public void Set(float amount)
        {

            // Without a renderer there is no material, and Set does nothing.
            if (circleMat)
            {
                if (fillCenter)
                {
                    circleMat.SetFloat(thicknessPropertyName, amount);
                }
                if (fillCircle)
                {
                    circleMat.SetFloat(fillPropertyName, amount);
                }
            }
        }
    }
}
