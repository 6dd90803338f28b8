// Stand-in for UnityEngine (the engine): what Unity's serializer does to a component's fields when
// it is made (defaults) and when Instantiate copies it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    internal static class Serialization
    {
        static readonly Dictionary<Type, FieldInfo[]> cache = new Dictionary<Type, FieldInfo[]>();

        static FieldInfo[] Fields(Type t)
        {
            FieldInfo[] f;
            if (cache.TryGetValue(t, out f)) return f;
            var list = new List<FieldInfo>();
            for (var tt = t; tt != null && tt != typeof(Component) && tt != typeof(object); tt = tt.BaseType)
                foreach (var fi in tt.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (!fi.IsNotSerialized && !fi.IsInitOnly && (fi.IsPublic || fi.IsDefined(typeof(SerializeField), false))
                        && !typeof(Delegate).IsAssignableFrom(fi.FieldType))
                        list.Add(fi);
            return cache[t] = list.ToArray();
        }

        static bool IsSerializableClass(Type t)
        {
            return t.IsClass && !typeof(Object).IsAssignableFrom(t) && t != typeof(string) && t.IsDefined(typeof(SerializableAttribute), false)
                && (t.Namespace == null || !t.Namespace.StartsWith("System"));
        }

        static bool IsList(Type t) { return t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>); }

        /// <summary>A null serializable class or list gets a new instance, a null string becomes "".</summary>
        internal static void FillDefaults(object o, int depth = 0)
        {
            if (depth > 7) return;
            foreach (var f in Fields(o.GetType()))
            {
                if (f.GetValue(o) != null) continue;
                if (f.FieldType == typeof(string)) f.SetValue(o, "");
                else if (IsList(f.FieldType)) f.SetValue(o, Activator.CreateInstance(f.FieldType));
                else if (IsSerializableClass(f.FieldType))
                {
                    var v = Activator.CreateInstance(f.FieldType, true);
                    FillDefaults(v, depth + 1);
                    f.SetValue(o, v);
                }
            }
        }

        internal static void Copy(object src, object dst, Dictionary<Object, Object> map)
        {
            foreach (var f in Fields(src.GetType()))
            {
                object v;
                if (Clone(f.GetValue(src), f.FieldType, map, out v)) f.SetValue(dst, v);
            }
        }

        static bool Clone(object v, Type t, Dictionary<Object, Object> map, out object result)
        {
            result = v;
            // A null is copied as null here; Unity's serializer keeps no null for serializable
            // classes, lists, arrays or strings, so after Instantiate such a field would hold a
            // new empty instance or "" instead.
            if (v == null) return true;
            if (v is Object uo) { Object m; if (map.TryGetValue(uo, out m)) result = m; return true; }
            if (v is string || t.IsValueType || t.IsEnum) return true;
            if (t.IsArray)
            {
                var a = (Array)v;
                var n = Array.CreateInstance(t.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) { object e; Clone(a.GetValue(i), t.GetElementType(), map, out e); n.SetValue(e, i); }
                result = n;
                return true;
            }
            if (IsList(t))
            {
                var n = (IList)Activator.CreateInstance(t);
                var et = t.GetGenericArguments()[0];
                foreach (var e in (IList)v) { object c; Clone(e, et, map, out c); n.Add(c); }
                result = n;
                return true;
            }
            if (IsSerializableClass(v.GetType()))
            {
                // The copy takes the value's runtime type; Unity serializes a plain field by its
                // declared type, so a subclass instance comes back as the base class.
                var n = Activator.CreateInstance(v.GetType(), true);
                Copy(v, n, map);
                result = n;
                return true;
            }
            return false;
        }
    }
}
