// Stand-in for the engine's object copying behind Object.Instantiate (engine not available here): clones the whole
// object tree and copies each component's serialized fields; [Serializable] classes, lists, arrays and dictionaries
// are copied by value, references into the cloned tree point at the clones, other references are kept.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    static class Cloner
    {
        static readonly Assembly EngineAssembly = typeof(Object).Assembly;
        static readonly HashSet<Type> CoreTypes = new HashSet<Type>
            { typeof(Object), typeof(Component), typeof(Behaviour), typeof(MonoBehaviour), typeof(Transform), typeof(RectTransform), typeof(GameObject) };

        internal static Object Clone(Object original, Transform parent, bool worldSpace, bool atOriginalPlace)
        {
            if (!original) throw new ArgumentException("The Object you want to instantiate is null.");
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            var sourceGo = original as GameObject ?? (original as Component)?.gameObject;
            if (sourceGo == null)
            {
                var copy = NewInstance(original.GetType());
                map[original] = copy;
                CopyFields(original, copy, map);
                copy.name = original.name + "(Clone)";
                return copy;
            }

            GameObject clone;
            Engine.Cloning = true;
            try
            {
                clone = CopyStructure(sourceGo, map);
                foreach (var pair in new List<KeyValuePair<object, object>>(map))
                    if (pair.Key is Component c && !(c is Transform)) CopyFields(c, pair.Value, map);
            }
            finally { Engine.Cloning = false; }

            clone.name = sourceGo.name + "(Clone)";
            var st = sourceGo.transform;
            var ct = clone.transform;
            if (parent != null)
            {
                ct.SetParentRaw(parent);
                if (worldSpace)
                {
                    ct.worldQ = st.worldQ;
                    ct.position = st.position;
                }
            }
            else
            {
                SceneManagement.SceneManager.AddRoot(clone, null);
                if (atOriginalPlace)
                {
                    ct.localPosition = st.position;
                    ct.localQ = st.worldQ;
                }
            }
            if (clone.activeInHierarchy) Engine.Activate(clone);
            return (Object)map[original];
        }

        static GameObject CopyStructure(GameObject source, Dictionary<object, object> map)
        {
            var go = new GameObject(source.name);
            go.SetActiveSilently(source.activeSelf);
            map[source] = go;
            map[source.transform] = go.transform;
            go.transform.CopyFrom(source.transform);
            foreach (var c in source.components)
            {
                if (c is Transform || c.destroyed) continue;
                var copy = (Component)NewInstance(c.GetType());
                copy.Attach(go);
                if (c is Behaviour b) ((Behaviour)copy).SetEnabledSilently(b.enabled);
                map[c] = copy;
            }
            foreach (var child in source.transform.children)
                if (!child.gameObject.destroyed) CopyStructure(child.gameObject, map).transform.SetParentRaw(go.transform);
            return go;
        }

        // A new object of the type with its field initializers run (a type without a parameterless constructor gets
        // a blank one).
        static Object NewInstance(Type type)
        {
            if (type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
                return (Object)Activator.CreateInstance(type, true);
            var o = (Object)RuntimeHelpers.GetUninitializedObject(type);
            o.Register();
            return o;
        }

        // Serialized fields: the engine's rule for game types; every field for the stand-ins' own types.
        static bool IsCopied(FieldInfo f)
            => f.DeclaringType.Assembly == EngineAssembly ? !f.IsStatic && !f.IsLiteral && !f.IsNotSerialized : JsonUtility.IsSerializedField(f);

        static readonly Dictionary<Type, FieldInfo[]> FieldCache = new Dictionary<Type, FieldInfo[]>();

        static FieldInfo[] SerializedFields(Type type)
        {
            lock (FieldCache)
            {
                if (FieldCache.TryGetValue(type, out var cached)) return cached;
                var list = new List<FieldInfo>();
                for (var t = type; t != null && t != typeof(object) && !CoreTypes.Contains(t); t = t.BaseType)
                    foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (IsCopied(f)) list.Add(f);
                return FieldCache[type] = list.ToArray();
            }
        }

        static void CopyFields(object source, object target, Dictionary<object, object> map)
        {
            foreach (var f in SerializedFields(source.GetType()))
                f.SetValue(target, CopyValue(f.GetValue(source), map));
        }

        static object CopyValue(object value, Dictionary<object, object> map)
        {
            if (value == null) return null;
            if (value is Object o) return map.TryGetValue(o, out var mapped) ? mapped : o;
            var type = value.GetType();
            if (type.IsPrimitive || type.IsEnum || value is string || value is decimal || value is Delegate) return value;
            if (!type.IsValueType && map.TryGetValue(value, out var done)) return done;

            if (value is Array array)
            {
                var copy = Array.CreateInstance(type.GetElementType(), array.Length);
                map[value] = copy;
                for (int i = 0; i < array.Length; i++) copy.SetValue(CopyValue(array.GetValue(i), map), i);
                return copy;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                var copy = (IList)Activator.CreateInstance(type);
                map[value] = copy;
                foreach (var item in (IList)value) copy.Add(CopyValue(item, map));
                return copy;
            }
            // Dictionaries are copied entry by entry here. Unity does not serialize dictionaries,
            // so its Instantiate leaves their contents out of the copy.
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(Dictionary<,>))
            {
                var comparer = type.GetProperty("Comparer").GetValue(value);
                var copy = (IDictionary)Activator.CreateInstance(type, comparer);
                map[value] = copy;
                foreach (DictionaryEntry e in (IDictionary)value) copy[CopyValue(e.Key, map)] = CopyValue(e.Value, map);
                return copy;
            }
            if (!JsonUtility.IsSerializableType(type) || type.Assembly == typeof(object).Assembly) return value;
            if (type.IsValueType)
            {
                // "value" is a fresh box: fill its reference fields with copies.
                foreach (var f in SerializedFields(type))
                    if (!f.FieldType.IsValueType || !f.FieldType.IsPrimitive) f.SetValue(value, CopyValue(f.GetValue(value), map));
                return value;
            }
            var instance = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                ? Activator.CreateInstance(type, true)
                : RuntimeHelpers.GetUninitializedObject(type);
            map[value] = instance;
            CopyFields(value, instance, map);
            return instance;
        }
    }
}
