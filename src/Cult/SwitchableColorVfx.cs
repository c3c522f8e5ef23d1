/*
 * Tints a VFX hierarchy. In Awake, each child renderer and projector material is wrapped in a
 * RememberingMaterial, which records its original tint. SetColor applies one color to all of them,
 * or restores the originals when given null. Projector materials are copied first, so tinting does
 * not change the shared material.
 */
using System.Linq;
using UnityEngine;

namespace Cult
{
    public class RememberingMaterial
    {
        public RememberingMaterial(Material material)
        {
            _material = material;
            _defaultColor = material.GetColor(ColorPropertyName);
        }

        /// <summary>
        /// Read from the constructor, so an override must not depend on subclass fields.
        /// </summary>
        protected virtual string ColorPropertyName => "_TintColor";
        
        protected readonly Material _material;
        protected readonly Color _defaultColor;

        internal Color? CurrentColor
        {
            set
            {
                // Null restores the original color. A given color keeps the original alpha.
                var color = value.HasValue ? value.Value : _defaultColor;
                if (value.HasValue)
                {
                    color.a = _defaultColor.a;
                }
                _material.SetColor(ColorPropertyName, color);
            }
        }
    }
    
    public class SwitchableColorVfx : MonoBehaviour
    {
        private RememberingMaterial[] _materials;
    
        protected void Awake()
        {
            var rendererMaterials = GetComponentsInChildren<Renderer>().Select(rend => new RememberingMaterial(rend.material));
            var projectorMaterials = GetComponentsInChildren<Projector>().Select(proj => new RememberingMaterial(proj.material = new Material(proj.material)));
            // RememberingMaterial does not override Equals, so Union removes only identical
            // instances and in effect joins the two sets.
            _materials = rendererMaterials.Union(projectorMaterials).ToArray();
        }

        internal void SetColor(Color? color)
        {
            foreach (var item in _materials)
            {
                item.CurrentColor = color;
            }
        }
        
        internal void SetActive(bool shouldBeVisible)
        {
            gameObject.SetActive(shouldBeVisible); 
        }
    }
}
