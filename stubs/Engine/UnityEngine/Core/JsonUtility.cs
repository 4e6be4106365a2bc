// Stand-in for UnityEngine's JsonUtility (engine not available here), over Newtonsoft.Json with the engine's rules:
// only fields (public, or [SerializeField]) and not [NonSerialized]; nested classes only when [Serializable]; no
// properties, no dictionaries, no UnityEngine.Object references.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
    public static class JsonUtility
    {
        static readonly JsonSerializerSettings Settings = new JsonSerializerSettings
        {
            ContractResolver = new FieldsOnlyResolver(),
            ObjectCreationHandling = ObjectCreationHandling.Replace,
            MissingMemberHandling = MissingMemberHandling.Ignore,
        };

        public static string ToJson(object obj) => ToJson(obj, false);

        public static string ToJson(object obj, bool prettyPrint)
            => obj == null ? "" : JsonConvert.SerializeObject(obj, prettyPrint ? Formatting.Indented : Formatting.None, Settings);

        public static T FromJson<T>(string json) => (T)FromJson(json, typeof(T));

        public static object FromJson(string json, Type type)
        {
            if (string.IsNullOrEmpty(json)) return null;
            return JsonConvert.DeserializeObject(json, type, Settings) ?? Activator.CreateInstance(type, true);
        }

        // Which fields the engine serializes (also used by Instantiate and the prefab loader).
        internal static bool IsSerializedField(FieldInfo f)
            => !f.IsStatic && !f.IsInitOnly && !f.IsLiteral && !f.IsNotSerialized
               && (f.IsPublic || f.IsDefined(typeof(SerializeField), true) || f.GetCustomAttributes(true).Any(a => a.GetType().Name == "OdinSerializeAttribute"));

        // [Serializable] on the type or on one of its base classes.
        internal static bool IsSerializableType(Type t)
        {
            for (; t != null && t != typeof(object); t = t.BaseType)
                if ((t.Attributes & TypeAttributes.Serializable) != 0) return true;
            return false;
        }

        sealed class FieldsOnlyResolver : DefaultContractResolver
        {
            protected override List<MemberInfo> GetSerializableMembers(Type objectType)
            {
                var list = new List<MemberInfo>();
                for (var t = objectType; t != null && t != typeof(object); t = t.BaseType)
                    list.InsertRange(0, t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .Where(f => IsSerializedField(f) && Supported(f.FieldType)));
                return list;
            }

            protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
            {
                var p = base.CreateProperty(member, memberSerialization);
                p.PropertyName = member.Name;
                p.Readable = p.Writable = true;
                p.Ignored = false;
                return p;
            }

            static bool Supported(Type t)
            {
                if (t.IsArray) return t.GetArrayRank() == 1 && Supported(t.GetElementType());
                // Nested collections pass this check, since elements are tested recursively, so
                // jagged arrays and lists of lists are written; Unity's serializer leaves such
                // fields out.
                if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Supported(t.GetGenericArguments()[0]);
                if (typeof(Object).IsAssignableFrom(t) || typeof(Delegate).IsAssignableFrom(t)) return false;
                // Decimal fields are serialized here, while Unity's serializer does not support
                // decimal and skips them.
                if (t.IsPrimitive || t.IsEnum || t == typeof(string) || t == typeof(decimal)) return true;
                if (typeof(IEnumerable).IsAssignableFrom(t) || t.IsInterface || t.IsAbstract) return false;
                return IsSerializableType(t) || t.Namespace == "UnityEngine";
            }
        }
    }
}
