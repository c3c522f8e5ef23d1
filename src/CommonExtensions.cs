/*
 * Extension helpers: null-or-empty tests for strings and collections, a get-or-add for components,
 * and a first-match search over arrays.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public static class CommonExtensions
{
    public static bool IsNullOrEmpty(this string text)
    {
        return string.IsNullOrEmpty(text);
    }

    public static bool IsNullOrEmpty<T>(this ICollection<T> collection)
    {
        // A null collection counts as empty, so callers need no null check of their own.
        return collection == null || collection.Count == 0;
    }

    public static T GetOrAddComponent<T>(this Component component) where T : Component
    {
        T found = component.GetComponent<T>();
        // Adds a component only when the object has none of type T, so repeated calls reuse the
        // first.
        return found != null ? found : component.gameObject.AddComponent<T>();
    }

    /// <summary>
    /// The index of the first item that matches, or the array's length when none does.
    /// </summary>
    public static int IndexOf<T>(this T[] array, Func<T, bool> match)
    {
        for (int i = 0; i < array.Length; i++)
        {
            if (match(array[i]))
            {
                return i;
            }
        }

        return array.Length;
    }
}
