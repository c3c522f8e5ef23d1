/*
 * Defines a modifier type that adds no behavior beyond its Modifier base.
 */
using UnityEngine;

namespace Cult
{
    public class StrengthBuff : Modifier
    {
        public StrengthBuff() : base() { }
    }
}
