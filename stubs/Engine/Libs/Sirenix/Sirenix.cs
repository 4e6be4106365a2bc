// Stand-in for Sirenix Odin Inspector / Odin Serializer (Sirenix.*), not available here: the inspector attributes the
// game puts on its fields (editor-only markers, no effect at run time), the Serialized* base classes and the type helpers.
using System;
using UnityEngine;

namespace Sirenix.OdinInspector
{
    public class RequiredAttribute : Attribute { }

    public class ReadOnlyAttribute : Attribute { }

    public class HideIfAttribute : Attribute
    {
        public HideIfAttribute(string condition, bool animate = true) { Condition = condition; }
        public string Condition { get; }
    }

    public class ShowIfAttribute : Attribute
    {
        public ShowIfAttribute(string condition, bool animate = true) { Condition = condition; }
        public string Condition { get; }
    }

    public class ValidateInputAttribute : Attribute
    {
        public ValidateInputAttribute(string condition, string defaultMessage = null)
        {
            Condition = condition;
            DefaultMessage = defaultMessage;
        }
        public string Condition { get; }
        public string DefaultMessage { get; }
    }

    /// <summary>A MonoBehaviour whose [OdinSerialize] fields are serialized too (the stand-in loader fills them like any field).</summary>
    public class SerializedMonoBehaviour : MonoBehaviour { }

    /// <summary>A ScriptableObject whose [OdinSerialize] fields are serialized too.</summary>
    public class SerializedScriptableObject : ScriptableObject { }
}

namespace Sirenix.Serialization
{
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public class OdinSerializeAttribute : Attribute { }
}

namespace Sirenix.Utilities
{
    public static class TypeExtensions
    {
        /// <summary>True when type is baseType, derives from it or implements it.</summary>
        public static bool InheritsFrom(this Type type, Type baseType) =>
            type != null && baseType != null && baseType.IsAssignableFrom(type);

        public static bool ImplementsOrInherits(this Type type, Type to) => InheritsFrom(type, to);
    }
}
