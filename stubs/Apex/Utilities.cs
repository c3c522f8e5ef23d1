// Plain stand-in for the Apex library's small helpers (Apex.Utilities, Apex.DataStructures): pooled list buffers, shared empty arrays, a growable array and a distance comparer.
using System;
using System.Collections;
using System.Collections.Generic;
using Apex.WorldGeometry;
using UnityEngine;

namespace Apex.Utilities
{
    /// <summary>
    /// Reuses lists: a returned buffer is cleared and handed out again by the next GetBuffer of the
    /// same element type.
    /// </summary>
    public static class ListBufferPool
    {
        private static readonly Dictionary<Type, Stack<object>> _pool = new Dictionary<Type, Stack<object>>();

        public static List<T> GetBuffer<T>(int capacityHint)
        {
            Stack<object> stack;
            if (_pool.TryGetValue(typeof(T), out stack) && stack.Count > 0)
            {
                var list = (List<T>)stack.Pop();
                if (list.Capacity < capacityHint)
                {
                    list.Capacity = capacityHint;
                }

                return list;
            }

            return new List<T>(Math.Max(capacityHint, 0));
        }

        public static void ReturnBuffer<T>(List<T> buffer)
        {
            if (buffer == null)
            {
                return;
            }

            buffer.Clear();
            Stack<object> stack;
            if (!_pool.TryGetValue(typeof(T), out stack))
            {
                stack = new Stack<object>();
                _pool.Add(typeof(T), stack);
            }

            stack.Push(buffer);
        }
    }

    public static class Empty<T>
    {
        public static readonly T[] array = new T[0];
    }
}

namespace Apex.DataStructures
{
    /// <summary>
    /// A list whose storage is kept between Clear calls.
    /// </summary>
    public class DynamicArray<T> : IEnumerable<T>
    {
        private readonly List<T> _items = new List<T>();

        public int count
        {
            get { return _items.Count; }
        }

        public T this[int index]
        {
            get { return _items[index]; }
        }

        public void Add(T item)
        {
            _items.Add(item);
        }

        public bool Remove(T item)
        {
            return _items.Remove(item);
        }

        public void Clear()
        {
            _items.Clear();
        }

        public void Sort(IComparer<T> comparer)
        {
            _items.Sort(comparer);
        }

        public IEnumerator<T> GetEnumerator()
        {
            return _items.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return _items.GetEnumerator();
        }
    }

    /// <summary>
    /// Orders positioned items by their squared distance to compareTo, nearest first (or farthest
    /// first when built with sortAscending false).
    /// </summary>
    public class DistanceComparer<T> : IComparer<T> where T : IPositioned
    {
        private readonly int _direction;

        public DistanceComparer(bool sortAscending)
        {
            _direction = sortAscending ? 1 : -1;
        }

        public Vector3 compareTo { get; set; }

        public int Compare(T x, T y)
        {
            var dx = (x.position - compareTo).sqrMagnitude;
            var dy = (y.position - compareTo).sqrMagnitude;
            return dx.CompareTo(dy) * _direction;
        }
    }
}
