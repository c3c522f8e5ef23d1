// Plain stand-in for the Apex Utility AI library's attributes (FriendlyName, MemberDependency, ApexSerialization): editor and serializer hints kept as data; the JSON loader (AIManager) sets non-public members only when they carry [ApexSerialization].
using System;

namespace Apex.AI
{
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public sealed class FriendlyNameAttribute : Attribute
    {
        public FriendlyNameAttribute(string name, string description = null)
        {
            this.name = name;
            this.description = description;
        }

        public string name { get; private set; }

        public string description { get; private set; }
    }

    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property, AllowMultiple = true)]
    public sealed class MemberDependencyAttribute : Attribute
    {
        public MemberDependencyAttribute(string dependsOn, params object[] values)
        {
            this.dependsOn = dependsOn;
            this.values = values;
        }

        public string dependsOn { get; private set; }

        public object[] values { get; private set; }
    }
}

namespace Apex.Serialization
{
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public sealed class ApexSerializationAttribute : Attribute
    {
        public object defaultValue { get; set; }

        public bool hideInEditor { get; set; }
    }
}
