// Plain stand-in for Sirenix Odin Inspector (Sirenix.OdinInspector, Sirenix.Serialization, Sirenix.Utilities): inspector-only attributes that do nothing at run time, and the serialized bases as plain MonoBehaviour/ScriptableObject bases.
using System;
using UnityEngine;

namespace Sirenix.OdinInspector
{
    public enum InfoMessageType { None, Info, Warning, Error }

    public enum ButtonSizes { Small = 0, Medium = 22, Large = 31, Gigantic = 62 }

    [AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
    public class RequiredAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
    public class ValidateInputAttribute : Attribute
    {
        public string Condition;
        public string DefaultMessage;
        public InfoMessageType MessageType;

        public ValidateInputAttribute(string condition, string defaultMessage = null, InfoMessageType messageType = InfoMessageType.Error)
        {
            Condition = condition;
            DefaultMessage = defaultMessage;
            MessageType = messageType;
        }
    }

    [AttributeUsage(AttributeTargets.All)]
    public class ReadOnlyAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.All)]
    public class ShowInInspectorAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
    public class FoldoutGroupAttribute : Attribute
    {
        public string GroupName;

        public FoldoutGroupAttribute(string groupName)
        {
            GroupName = groupName;
        }
    }

    [AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
    public class BoxGroupAttribute : Attribute
    {
        public string GroupName;

        public BoxGroupAttribute(string groupName)
        {
            GroupName = groupName;
        }
    }

    [AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
    public class HideIfAttribute : Attribute
    {
        public string Condition;
        public object Value;

        public HideIfAttribute(string condition, object optionalValue = null)
        {
            Condition = condition;
            Value = optionalValue;
        }
    }

    [AttributeUsage(AttributeTargets.All)]
    public class PropertyOrderAttribute : Attribute
    {
        public int Order;

        public PropertyOrderAttribute(int order)
        {
            Order = order;
        }
    }

    [AttributeUsage(AttributeTargets.All)]
    public class ButtonAttribute : Attribute
    {
        public ButtonSizes Size;

        public ButtonAttribute(ButtonSizes size = ButtonSizes.Small)
        {
            Size = size;
        }
    }

    [AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
    public class OnValueChangedAttribute : Attribute
    {
        public string MethodName;

        public OnValueChangedAttribute(string methodName)
        {
            MethodName = methodName;
        }
    }

    [AttributeUsage(AttributeTargets.All)]
    public class OnInspectorGUIAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
    public class InfoBoxAttribute : Attribute
    {
        public string Message;

        public InfoBoxAttribute(string message)
        {
            Message = message;
        }
    }

    // Odin serializes these through its own serializer; at run time they are plain bases.
    public abstract class SerializedMonoBehaviour : MonoBehaviour
    {
    }

    /// <summary>
    /// Neither base here carries Odin's serializer, so fields that Unity cannot save itself, such
    /// as a Dictionary, are not saved with the object in this stub, while the library's bases store
    /// them.
    /// </summary>
    public abstract class SerializedScriptableObject : ScriptableObject
    {
    }
}

namespace Sirenix.Serialization
{
    /// <summary>
    /// Nothing reads this attribute in the stub; in the library, Odin's serializer saves the marked
    /// member in its Serialized bases.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public class OdinSerializeAttribute : Attribute
    {
    }
}

namespace Sirenix.Utilities
{
}
