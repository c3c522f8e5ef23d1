/*
 * Mutable generic key-value holder; the parameterless constructor leaves both values at their type
 * defaults.
 */
using UnityEngine;
namespace Cult
{
    [System.Obsolete]
    public class Pair<T, U>
    {
        public Pair()
        {
        }

        public Pair(T first, U second)
        {
            this.Key = first;
            this.Value = second;
        }

        public T Key { get; set; }
        public U Value { get; set; }
    };

}
