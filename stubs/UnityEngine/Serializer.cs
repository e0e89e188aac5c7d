// Stand-in for the Unity engine (UnityEngine): the part of Unity's serializer that the host runs
// for every component (inspector defaults on add, field copies on Instantiate). Written for this project.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Fills null serialized strings, arrays, lists and serializable classes of each added
    /// component with empty values. On Instantiate it copies serialized fields from every source
    /// component to its clone, remapping Object references found in the clone map.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HideInInspector : Attribute { }

    internal static class Serializer
    {
        static readonly Assembly engine = typeof(Object).Assembly;
        const BindingFlags All = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        static IEnumerable<FieldInfo> Fields(Type t)
        {
            for (Type cur = t; cur != null && cur != typeof(object); cur = cur.BaseType)
                foreach (FieldInfo f in cur.GetFields(All)) yield return f;
        }

        static bool IsSerialized(FieldInfo f)
        {
            if (f.IsStatic || f.IsInitOnly || f.IsNotSerialized || f.IsLiteral) return false;
            return f.IsPublic || f.IsDefined(typeof(SerializeField), false);
        }

        static bool IsUserSerializable(Type t)
        {
            return t.IsClass && !typeof(Object).IsAssignableFrom(t) && t.IsDefined(typeof(SerializableAttribute), false)
                && !typeof(Delegate).IsAssignableFrom(t) && t.Assembly != engine && !(t.Namespace ?? "").StartsWith("System")
                && t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null;
        }

        // Unity gives null serialized fields of user scripts their inspector value.
        internal static void ApplyInspectorDefaults(object target, int depth = 0)
        {
            if (depth > 7 || target.GetType().Assembly == engine) return;
            foreach (FieldInfo f in Fields(target.GetType()))
            {
                if (f.DeclaringType.Assembly == engine || !IsSerialized(f) || f.GetValue(target) != null) continue;
                Type ft = f.FieldType;
                if (ft == typeof(string)) f.SetValue(target, string.Empty);
                else if (ft.IsArray && ft.GetArrayRank() == 1) f.SetValue(target, Array.CreateInstance(ft.GetElementType(), 0));
                else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>)) f.SetValue(target, Activator.CreateInstance(ft));
                else if (IsUserSerializable(ft))
                {
                    object inst = Activator.CreateInstance(ft, true);
                    ApplyInspectorDefaults(inst, depth + 1);
                    f.SetValue(target, inst);
                }
            }
        }

        internal static object ShallowClone(object o)
        {
            return typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(o, null);
        }

        internal static void CopyFields(object src, object dst, Dictionary<object, object> map)
        {
            foreach (FieldInfo f in Fields(src.GetType()))
            {
                if (f.IsStatic || f.IsDefined(typeof(NoCloneAttribute), false)) continue;
                bool engineField = f.DeclaringType.Assembly == engine;
                if (!engineField && !IsSerialized(f)) continue;
                f.SetValue(dst, CloneValue(f.GetValue(src), map, engineField));
            }
        }

        static object CloneValue(object v, Dictionary<object, object> map, bool engineField)
        {
            if (v == null) return null;
            if (v is Object o) return map.TryGetValue(o, out object n) ? n : o;
            Type t = v.GetType();
            if (t.IsValueType || v is string) return v;
            if (v is Array arr)
            {
                Array copy = Array.CreateInstance(t.GetElementType(), arr.Length);
                for (int i = 0; i < arr.Length; i++) copy.SetValue(CloneValue(arr.GetValue(i), map, engineField), i);
                return copy;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var list = (IList)Activator.CreateInstance(t);
                foreach (object e in (IList)v) list.Add(CloneValue(e, map, engineField));
                return list;
            }
            if (IsUserSerializable(t))
            {
                object inst = Activator.CreateInstance(t, true);
                CopyFields(v, inst, map);
                return inst;
            }
            // A serialized user field of a type this code cannot copy, such as a dictionary, is
            // set to null on the clone, overwriting its initializer; Unity does not serialize such
            // a field and leaves it at its initializer value.
            return engineField ? v : null;
        }
    }
}
