/*
 * Inspector property attribute with a public name string, which its parameterless constructor
 * leaves unset.
 */
using UnityEngine;

namespace Cult
{
    public class EnumSingleFlagAttribute : PropertyAttribute
    {
        public string name;

        public EnumSingleFlagAttribute() { }
    
    }
}
