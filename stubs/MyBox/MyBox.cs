// Plain stand-in for the MyBox inspector helpers (MyBox, MyBox.Utility): inspector-only attributes that do nothing at run time.
using System;
using UnityEngine;

namespace MyBox
{
    // Shows the field only when the named field has the given value (or is set, when no value is given).
    [AttributeUsage(AttributeTargets.Field)]
    public class ConditionalFieldAttribute : PropertyAttribute
    {
        public string FieldToCheck;
        public object CompareValue;

        public ConditionalFieldAttribute(string fieldToCheck, object compareValue = null)
        {
            FieldToCheck = fieldToCheck;
            CompareValue = compareValue;
        }
    }
}

namespace MyBox.Utility
{
    [AttributeUsage(AttributeTargets.Field)]
    public class ConditionalFieldAttribute : MyBox.ConditionalFieldAttribute
    {
        public ConditionalFieldAttribute(string fieldToCheck, object compareValue = null) : base(fieldToCheck, compareValue)
        {
        }
    }

    // Draws inspector buttons calling the named methods above the field.
    [AttributeUsage(AttributeTargets.Field)]
    public class ButtonAttribute : PropertyAttribute
    {
        public string[] MethodNames;

        public ButtonAttribute(params string[] methodNames)
        {
            MethodNames = methodNames;
        }
    }
}
