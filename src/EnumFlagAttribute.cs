/*
 * Inspector property attribute carrying an optional name, set only by the string constructor.
 */
using UnityEngine;

public class EnumFlagAttribute : PropertyAttribute
{
    public string name;

    public EnumFlagAttribute() { }

    public EnumFlagAttribute(string name)
    {
        this.name = name;
    }
}
