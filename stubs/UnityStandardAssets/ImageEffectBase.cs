// Plain stand-in for Unity Standard Assets' image-effect base (UnityStandardAssets.ImageEffects): holds the effect shader and its material.
using UnityEngine;

namespace UnityStandardAssets.ImageEffects
{
    public class ImageEffectBase : MonoBehaviour
    {
        public Shader shader;
        private Material m_Material;

        // Made from the shader on first use.
        protected Material material
        {
            get
            {
                if (m_Material == null)
                {
                    m_Material = new Material(shader);
                }
                return m_Material;
            }
        }
    }
}
