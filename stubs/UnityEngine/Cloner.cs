// Part of the engine stand-in for Unity: stands in for Unity's serialization as Instantiate uses it: a deep copy
// of a GameObject tree and of its components' serialized fields, with references inside the copy remapped.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

// Unity marks its serialization with the same flags as .NET formatter serialization ([Serializable], [NonSerialized]).
#pragma warning disable SYSLIB0050

namespace UnityEngine
{
    // Unity's rule: an instance field is serialized when it is public or [SerializeField], not static, readonly,
    // const or [NonSerialized], and its type is a primitive, enum, string, Unity object, engine struct, a
    // [Serializable] class or struct, or a one-level array / List<T> of those.
    internal static class Serialization
    {
        static readonly Dictionary<Type, FieldInfo[]> s_Fields = new Dictionary<Type, FieldInfo[]>();
        static readonly Assembly s_Engine = typeof(Serialization).Assembly;

        internal static FieldInfo[] Fields(Type type)
        {
            lock (s_Fields)
            {
                FieldInfo[] r;
                if (s_Fields.TryGetValue(type, out r)) return r;
                List<FieldInfo> list = new List<FieldInfo>();
                for (Type t = type; t != null && t != typeof(Object) && t != typeof(object) && t != typeof(ValueType); t = t.BaseType)
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (IsSerialized(f)) list.Add(f);
                r = list.ToArray();
                s_Fields[type] = r;
                return r;
            }
        }

        static bool IsSerialized(FieldInfo f)
        {
            if (f.IsStatic || f.IsInitOnly || f.IsLiteral || f.IsNotSerialized) return false;
            if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), false)) return false;
            return IsSerializableType(f.FieldType);
        }

        internal static bool IsSerializableType(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || t == typeof(decimal)) return true;
            if (typeof(Object).IsAssignableFrom(t)) return true;
            if (t.IsArray) return t.GetArrayRank() == 1 && IsElement(t.GetElementType());
            if (IsList(t)) return IsElement(t.GetGenericArguments()[0]);
            if (t.IsValueType && t.Assembly == s_Engine) return true;
            return IsSerializableClassOrStruct(t);
        }
        static bool IsElement(Type e) { return !e.IsArray && !IsList(e) && IsSerializableType(e); }
        internal static bool IsList(Type t) { return t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>); }
        internal static Type ElementType(Type t) { return t.IsArray ? t.GetElementType() : IsList(t) ? t.GetGenericArguments()[0] : null; }

        internal static bool IsSerializableClassOrStruct(Type t)
        {
            if (t.IsAbstract || t.IsInterface || t.IsGenericType || t.IsPointer || typeof(Delegate).IsAssignableFrom(t) || typeof(Object).IsAssignableFrom(t)) return false;
            if ((t.Attributes & TypeAttributes.Serializable) == 0) return false;
            return t.Assembly != typeof(object).Assembly && !(t.Namespace ?? "").StartsWith("System");
        }

        internal static object NewInstance(Type t)
        {
            if (t == typeof(string)) return "";
            if (t.IsValueType) return Activator.CreateInstance(t);
            try { return Activator.CreateInstance(t, true); }
            catch (MissingMethodException) { return RuntimeHelpers.GetUninitializedObject(t); }
        }

        // Copies every serialized field of src into dst (same type), deep, remapping Unity objects through map.
        internal static void CopyFields(object src, object dst, Dictionary<Object, Object> map, int depth)
        {
            foreach (FieldInfo f in Fields(src.GetType()))
                f.SetValue(dst, DeepCopy(f.GetValue(src), map, depth));
        }

        static object DeepCopy(object v, Dictionary<Object, Object> map, int depth)
        {
            // A null value stays null in the copy in this stub, unlike Unity, whose serializer
            // does not keep null for a field of a [Serializable] class type and gives the copy a
            // new default instance instead.
            if (v == null) return null;
            Object uo = v as Object;
            if (!ReferenceEquals(uo, null))
            {
                Object mapped;
                return map.TryGetValue(uo, out mapped) ? mapped : uo;
            }
            Type t = v.GetType();
            if (t.IsPrimitive || t.IsEnum || v is string || v is decimal) return v;
            if (t.IsArray)
            {
                Array src = (Array)v;
                Array dst = Array.CreateInstance(t.GetElementType(), src.Length);
                for (int i = 0; i < src.Length; i++) dst.SetValue(DeepCopy(src.GetValue(i), map, depth + 1), i);
                return dst;
            }
            if (IsList(t))
            {
                IList dst = (IList)Activator.CreateInstance(t);
                foreach (object e in (IList)v) dst.Add(DeepCopy(e, map, depth + 1));
                return dst;
            }
            if (t.IsValueType)
            {
                if (t.Assembly == s_Engine) return v;
                object copy = RuntimeHelpers.GetObjectValue(v);
                CopyFields(v, copy, map, depth + 1);
                return copy;
            }
            if (depth > 10) return null; // Unity stops serializing nested classes at depth 10
            object obj = NewInstance(t);
            CopyFields(v, obj, map, depth + 1);
            return obj;
        }
    }

    internal static class ObjectCloner
    {
        internal static Object Instantiate(Object original, Transform parent, bool worldSpace, bool setPose, Vector3 pos, Quaternion rot)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject srcRoot = original as GameObject;
            if (srcRoot == null && original is Component) srcRoot = ((Component)original).gameObject;
            if (srcRoot == null)
            {
                Object c = original.CloneShallow();
                c.name = original.name + "(Clone)";
                return c;
            }

            Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            GameObject root = CloneTree(srcRoot, null, map);
            root.name = srcRoot.name + "(Clone)";
            foreach (KeyValuePair<Object, Object> kv in new List<KeyValuePair<Object, Object>>(map))
                if (kv.Key is Component && !(kv.Key is Transform)) Serialization.CopyFields(kv.Key, kv.Value, map, 0);

            Transform rt = root.transform, st = srcRoot.transform;
            if (parent != null)
            {
                rt.SetParentRaw(parent);
                if (worldSpace) { rt.position = st.position; rt.rotation = st.rotation; }
            }
            else { rt.localPosition = st.position; rt.localRotation = st.rotation; }
            if (setPose) { rt.position = pos; rt.rotation = rot; }

            EngineHost.ActivateClone(root);
            return original is GameObject ? root : map[original];
        }

        static GameObject CloneTree(GameObject src, GameObject parentCopy, Dictionary<Object, Object> map)
        {
            GameObject g = GameObject.CreateSuspended(src.name);
            g.tag = src.tag;
            g.layer = src.layer;
            g.SetActiveRaw(src.activeSelf);
            map[src] = g;
            map[src.transform] = g.transform;
            g.transform.localPosition = src.transform.localPosition;
            g.transform.localRotation = src.transform.localRotation;
            g.transform.localScale = src.transform.localScale;
            if (parentCopy != null) g.transform.SetParentRaw(parentCopy.transform);
            foreach (Component c in src.m_Components)
                if (!(c is Transform)) map[c] = g.AddComponentRaw(c.GetType());
            foreach (Transform child in src.transform.m_Children) CloneTree(child.gameObject, g, map);
            return g;
        }
    }
}
