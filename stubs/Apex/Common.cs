// Plain stand-in for the Apex library's shared parts (Apex, Apex.Common): the component attribute, the Unity helper extensions and the attribute bit mask that units carry.
using System;
using UnityEngine;

namespace Apex
{
    /// <summary>
    /// Editor hint naming the menu group a component belongs to.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ApexComponentAttribute : Attribute
    {
        public ApexComponentAttribute(string category)
        {
            this.category = category;
        }

        public string category { get; private set; }
    }

    public static class SharedUnityExtensions
    {
        /// <summary>
        /// The vector with its height dropped.
        /// </summary>
        public static Vector3 OnlyXZ(this Vector3 v)
        {
            return new Vector3(v.x, 0f, v.z);
        }

        /// <summary>
        /// Casts a ray from the camera through a screen point and reports the first hit on the given
        /// layers within maxDistance.
        /// </summary>
        public static bool ScreenToLayerHit(this Camera cam, Vector3 screenPos, LayerMask layers, float maxDistance, out RaycastHit hit)
        {
            var ray = cam.ScreenPointToRay(screenPos);
            return Physics.Raycast(ray, out hit, maxDistance, layers);
        }

        /// <summary>
        /// The same cast for callers that pass an existing hit by reference; it is overwritten.
        /// </summary>
        public static bool ScreenToLayerHit(Camera cam, Vector3 screenPos, LayerMask layers, int maxDistance, ref RaycastHit hit)
        {
            return ScreenToLayerHit(cam, screenPos, layers, (float)maxDistance, out hit);
        }
    }
}

namespace Apex.Common
{
    /// <summary>
    /// Marks the enum whose values name the bits of an AttributeMask.
    /// </summary>
    [AttributeUsage(AttributeTargets.Enum)]
    public sealed class EntityAttributesEnumAttribute : Attribute
    {
    }

    /// <summary>
    /// A set of up to 32 entity attributes, one bit each.
    /// </summary>
    public struct AttributeMask
    {
        private int _value;

        public AttributeMask(int value)
        {
            _value = value;
        }

        public static implicit operator int(AttributeMask mask)
        {
            return mask._value;
        }

        public static implicit operator AttributeMask(int value)
        {
            return new AttributeMask(value);
        }
    }
}
