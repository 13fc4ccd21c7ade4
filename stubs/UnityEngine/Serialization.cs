// Stand-in for the Unity engine: Unity's serialization rules (which fields are stored) and Instantiate's tree cloning.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    internal static class Serialization
    {
        private static readonly Dictionary<Type, List<FieldInfo>> s_Fields = new Dictionary<Type, List<FieldInfo>>();

        /// <summary>Public or [SerializeField] instance fields (inherited too), not [NonSerialized], readonly or const, of a serializable type.</summary>
        public static List<FieldInfo> Fields(Type type)
        {
            List<FieldInfo> list;
            lock (s_Fields)
            {
                if (s_Fields.TryGetValue(type, out list)) return list;
                list = new List<FieldInfo>();
                var chain = new List<Type>();
                for (Type t = type; t != null && t != typeof(object) && t != typeof(ValueType); t = t.BaseType) chain.Insert(0, t);
                foreach (Type t in chain)
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (f.IsInitOnly || f.IsLiteral || f.IsDefined(typeof(NonSerializedAttribute), false)) continue;
                        if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), false)) continue;
                        if (!IsSerializable(f.FieldType, true)) continue;
                        list.Add(f);
                    }
                s_Fields[type] = list;
            }
            return list;
        }

        public static bool IsEngineObject(Type t) { return typeof(Object).IsAssignableFrom(t); }

        public static Type ElementType(Type t)
        {
            if (t.IsArray) return t.GetArrayRank() == 1 ? t.GetElementType() : null;
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return t.GetGenericArguments()[0];
            return null;
        }

        public static bool IsSerializable(Type t, bool allowCollections)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || IsEngineObject(t)) return true;
            Type e = ElementType(t);
            if (e != null) return allowCollections && IsSerializable(e, false);
            if (t.IsAbstract || t.IsInterface || typeof(Delegate).IsAssignableFrom(t) || t.IsPointer) return false;
            if (t.IsGenericType && (t.Namespace ?? "").StartsWith("System")) return false;
            return t.IsDefined(typeof(SerializableAttribute), false);
        }

        public static object New(Type t)
        {
            if (t.IsValueType || t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
                return Activator.CreateInstance(t, true);
            return RuntimeHelpers.GetUninitializedObject(t);
        }
    }

    internal static class Cloner
    {
        public static Object Clone(Object original, Vector3? position, Quaternion? rotation)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject srcRoot = original as GameObject ?? (original as Component)?.gameObject;
            if (srcRoot == null)
            {
                var copy = (Object)Serialization.New(original.GetType());
                CopyFields(original, copy, new Dictionary<object, object>());
                copy.name = original.name + "(Clone)";
                return copy;
            }

            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            GameObject root = CloneTree(srcRoot, map);
            foreach (var pair in new List<KeyValuePair<object, object>>(map))
                if (pair.Key is Component) CopyFields(pair.Key, pair.Value, map);
            root.name = srcRoot.name + "(Clone)";
            root.m_ActiveSelf = false;
            if (position.HasValue) { root.transform.position = position.Value; root.transform.rotation = rotation.Value; }
            root.SetActive(srcRoot.m_ActiveSelf);
            return (Object)map[original];
        }

        private static GameObject CloneTree(GameObject src, Dictionary<object, object> map)
        {
            var go = src.transform is RectTransform ? new GameObject(src.name, typeof(RectTransform)) : new GameObject(src.name);
            go.hideFlags = src.hideFlags;
            go.m_ActiveSelf = src.m_ActiveSelf;
            map[src] = go;
            map[src.transform] = go.transform;
            foreach (Component c in src.m_Components)
            {
                if (c is Transform) continue;
                var copy = (Component)Activator.CreateInstance(c.GetType(), true);
                go.Attach(copy);
                map[c] = copy;
            }
            foreach (Transform child in src.transform.m_Children)
                CloneTree(child.gameObject, map).transform.SetParentRaw(go.transform);
            return go;
        }

        private static void CopyFields(object src, object dst, Dictionary<object, object> map)
        {
            foreach (FieldInfo f in Serialization.Fields(src.GetType()))
                f.SetValue(dst, CloneValue(f.GetValue(src), f.FieldType, map));
        }

        private static object CloneValue(object v, Type type, Dictionary<object, object> map)
        {
            // A null field stays null in the clone, while Unity's serializer gives a null field of
            // a custom [Serializable] class a new default instance.
            if (v == null) return null;
            if (v is Object o)
            {
                object mapped;
                return map.TryGetValue(o, out mapped) ? mapped : o;
            }
            Type t = v.GetType();
            if (t.IsPrimitive || t.IsEnum || v is string) return v;
            if (v is Array a)
            {
                Type et = t.GetElementType();
                Array copy = Array.CreateInstance(et, a.Length);
                for (int i = 0; i < a.Length; i++) copy.SetValue(CloneValue(a.GetValue(i), et, map), i);
                return copy;
            }
            if (v is IList list && Serialization.ElementType(t) != null)
            {
                var copy = (IList)Activator.CreateInstance(t);
                Type et = Serialization.ElementType(t);
                foreach (object item in list) copy.Add(CloneValue(item, et, map));
                return copy;
            }
            object obj = Serialization.New(t);
            // Nested plain objects are copied here with no depth limit, unlike Unity's serializer,
            // which stops at ten levels of nesting.
            CopyFields(v, obj, map);
            return obj;
        }
    }
}
