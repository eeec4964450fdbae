// Stand-in for Unity's serializer rules: which fields are serialized, the empty values it gives them, and Instantiate's field copy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine.Events;

namespace UnityEngine
{
    internal static class Serializer
    {
        const BindingFlags Declared = BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
        const int MaxDepth = 10;
        static readonly Assembly Engine = typeof(Object).Assembly;
        /// <summary>Core types whose own fields are engine bookkeeping, never copied.</summary>
        static readonly HashSet<Type> Core = new HashSet<Type> { typeof(Object), typeof(GameObject), typeof(Component), typeof(Behaviour), typeof(MonoBehaviour), typeof(ScriptableObject), typeof(Transform), typeof(RectTransform) };
        static readonly Dictionary<Type, FieldInfo[]> serializedCache = new Dictionary<Type, FieldInfo[]>();
        static readonly Dictionary<Type, FieldInfo[]> copyCache = new Dictionary<Type, FieldInfo[]>();
        static readonly MethodInfo Memberwise = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);

        /// <summary>Unity's rule: public or [SerializeField], not static/readonly/const/[NonSerialized], of a serializable type.</summary>
        public static bool IsSerialized(FieldInfo f)
        {
            return !f.IsStatic && !f.IsInitOnly && !f.IsLiteral && (f.Attributes & FieldAttributes.NotSerialized) == 0
                && (f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && IsSerializableType(f.FieldType, true);
        }

        static bool IsSerializableType(Type t, bool allowCollection)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string)) return true;
            if (typeof(Object).IsAssignableFrom(t)) return true;
            if (typeof(Delegate).IsAssignableFrom(t) || t == typeof(object) || t.IsPointer) return false;
            if (t.IsArray) return allowCollection && t.GetArrayRank() == 1 && IsSerializableType(t.GetElementType(), false);
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return allowCollection && IsSerializableType(t.GetGenericArguments()[0], false);
            if (t.IsAbstract || t.IsInterface || t.ContainsGenericParameters) return false;
            if (typeof(UnityEventBase).IsAssignableFrom(t)) return true;
            if (t.Assembly == Engine) return true;
            return t.IsDefined(typeof(SerializableAttribute), false) && !(t.Namespace ?? "").StartsWith("System");
        }

        static bool IsSerializableClass(Type t)
        {
            return !t.IsValueType && !t.IsArray && t != typeof(string) && !typeof(Object).IsAssignableFrom(t) && IsSerializableType(t, false);
        }

        /// <summary>The serialized fields of the type and its bases (private ones of base types too).</summary>
        public static FieldInfo[] SerializedFields(Type type)
        {
            if (serializedCache.TryGetValue(type, out var cached)) return cached;
            var list = new List<FieldInfo>();
            for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
            {
                foreach (var f in t.GetFields(Declared)) if (IsSerialized(f)) list.Add(f);
            }
            return serializedCache[type] = list.ToArray();
        }

        /// <summary>Fields Instantiate copies: the serialized ones, and for the engine's own stand-in types every field of a copyable type not [NonSerialized].</summary>
        static FieldInfo[] CopiedFields(Type type)
        {
            if (copyCache.TryGetValue(type, out var cached)) return cached;
            var list = new List<FieldInfo>();
            for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
            {
                if (Core.Contains(t)) continue;
                foreach (var f in t.GetFields(Declared))
                {
                    bool engineState = t.Assembly == Engine && !f.IsStatic && !f.IsLiteral && (f.Attributes & FieldAttributes.NotSerialized) == 0
                        && IsSerializableType(f.FieldType, true);
                    if (engineState || IsSerialized(f)) list.Add(f);
                }
            }
            return copyCache[type] = list.ToArray();
        }

        /// <summary>A new instance by its parameterless constructor (field initializers run), or blank when it has none.</summary>
        public static object New(Type t)
        {
            return t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes) != null
                ? Activator.CreateInstance(t, true) : RuntimeHelpers.GetUninitializedObject(t);
        }

        public static object ShallowClone(object o) { return Memberwise.Invoke(o, null); }

        /// <summary>Gives every null serialized string, list, array, UnityEvent or [Serializable] class field an empty value, recursively.</summary>
        public static void FillNulls(object obj) { FillNulls(obj, 0); }

        static void FillNulls(object obj, int depth)
        {
            if (obj == null || depth > MaxDepth) return;
            foreach (var f in SerializedFields(obj.GetType()))
            {
                Type t = f.FieldType;
                object v = f.GetValue(obj);
                if (v == null)
                {
                    if (t == typeof(string)) v = "";
                    else if (t.IsArray) v = Array.CreateInstance(t.GetElementType(), 0);
                    else if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) v = Activator.CreateInstance(t);
                    else if (IsSerializableClass(t)) v = New(t);
                    else continue;
                    f.SetValue(obj, v);
                }
                if (t.IsValueType && !t.IsPrimitive && !t.IsEnum && t.Assembly != Engine)
                {
                    FillNulls(v, depth + 1);
                    f.SetValue(obj, v);
                }
                else if (v is IList list && !(v is UnityEventBase))
                {
                    foreach (var e in list) if (e != null && IsSerializableClass(e.GetType())) FillNulls(e, depth + 1);
                }
                else if (IsSerializableClass(t) && !(v is UnityEventBase)) FillNulls(v, depth + 1);
            }
        }

        /// <summary>Copies the fields Instantiate copies from src to dst; references to objects in map point to their copies.</summary>
        public static void CopyFields(object src, object dst, Dictionary<Object, Object> map) { CopyFields(src, dst, map, 0); }

        static void CopyFields(object src, object dst, Dictionary<Object, Object> map, int depth)
        {
            foreach (var f in CopiedFields(src.GetType())) f.SetValue(dst, CopyValue(f.GetValue(src), map, depth));
        }

        static object CopyValue(object v, Dictionary<Object, Object> map, int depth)
        {
            if (v == null) return null;
            if (v is Object o) return map.TryGetValue(o, out var copy) ? copy : o;
            Type t = v.GetType();
            if (t.IsPrimitive || t.IsEnum || v is string || depth > MaxDepth) return v;
            if (v is Array a)
            {
                var arr = Array.CreateInstance(t.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) arr.SetValue(CopyValue(a.GetValue(i), map, depth + 1), i);
                return arr;
            }
            if (v is UnityEventBase ev) return ev.CloneFor(map);
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var src = (IList)v;
                var list = (IList)Activator.CreateInstance(t, src.Count);
                foreach (var e in src) list.Add(CopyValue(e, map, depth + 1));
                return list;
            }
            if (t.Assembly == Engine)
            {
                if (t.IsValueType) return v;
                object clone = ShallowClone(v);
                CopyFields(v, clone, map, depth + 1);
                return clone;
            }
            object result = t.IsValueType ? v : New(t);
            CopyFields(v, result, map, depth + 1);
            return result;
        }
    }
}
