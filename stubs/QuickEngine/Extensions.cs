// Plain stand-in for the QuickEngine extension methods (QuickEngine.Extensions) the project calls.
using System.Collections.Generic;
using UnityEngine;

namespace QuickEngine.Extensions
{
    public static class DictionaryExtensions
    {
        // Sets the key's value, adding the key when it is missing.
        public static void AddOrUpdate<TKey, TValue>(this Dictionary<TKey, TValue> dictionary, TKey key, TValue value)
        {
            dictionary[key] = value;
        }
    }

    public static class RectTransformExtensions
    {
        public static float GetWidth(this RectTransform rectTransform)
        {
            return rectTransform.rect.width;
        }
    }
}
