// Stand-in for Unity's JsonUtility: serialized fields (Unity's rules) to and from JSON, with System.Text.Json.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text;
using System.Text.Json;

namespace UnityEngine
{
    public static class JsonUtility
    {
        public static string ToJson(object obj) => ToJson(obj, false);

        public static string ToJson(object obj, bool prettyPrint)
        {
            if (obj == null)
            {
                return "";
            }
            var stream = new MemoryStream();
            using (var writer = new Utf8JsonWriter(stream, new JsonWriterOptions { Indented = prettyPrint, IndentSize = 4 }))
            {
                WriteObject(writer, obj.GetType(), obj);
            }
            return Encoding.UTF8.GetString(stream.ToArray());
        }

        public static T FromJson<T>(string json) => (T)FromJson(json, typeof(T));

        public static object FromJson(string json, Type type)
        {
            if (string.IsNullOrWhiteSpace(json))
            {
                return type.IsValueType ? Activator.CreateInstance(type) : null;
            }
            // Unity's FromJson throws ArgumentException for types derived from MonoBehaviour or
            // ScriptableObject and requires FromJsonOverwrite for them. This stub instead builds a
            // ScriptableObject through ScriptableObject.CreateInstance and fills it.
            object obj = New(type);
            FromJsonOverwrite(json, obj);
            return obj;
        }

        /// <summary>Reads the fields present in the JSON into obj; nested serializable objects absent from it are still given.</summary>
        public static void FromJsonOverwrite(string json, object objectToOverwrite)
        {
            using (JsonDocument doc = JsonDocument.Parse(json))
            {
                ReadObject(doc.RootElement, objectToOverwrite);
            }
            Serializer.FillNulls(objectToOverwrite);
        }

        /// <summary>The serialized fields of the type (core's rule), Object references and UnityEvents left out.</summary>
        private static IEnumerable<FieldInfo> Fields(Type type)
        {
            foreach (FieldInfo f in Serializer.SerializedFields(type))
            {
                Type t = f.FieldType.IsArray || IsList(f.FieldType) ? ElementType(f.FieldType) : f.FieldType;
                // Fields holding Unity Object references are dropped from both writing and
                // reading. Unity's JsonUtility writes such a field as an object holding the
                // referenced instanceID.
                if (!typeof(Object).IsAssignableFrom(t) && !typeof(Events.UnityEventBase).IsAssignableFrom(t))
                {
                    yield return f;
                }
            }
        }

        private static bool IsList(Type t) => t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>);

        private static Type ElementType(Type t) => t.IsArray ? t.GetElementType() : t.GetGenericArguments()[0];

        private static object New(Type t) => typeof(ScriptableObject).IsAssignableFrom(t) ? ScriptableObject.CreateInstance(t) : Serializer.New(t);

        private static void WriteObject(Utf8JsonWriter w, Type type, object obj)
        {
            w.WriteStartObject();
            foreach (FieldInfo f in Fields(type))
            {
                w.WritePropertyName(f.Name);
                WriteValue(w, f.FieldType, f.GetValue(obj));
            }
            w.WriteEndObject();
        }

        private static void WriteValue(Utf8JsonWriter w, Type t, object v)
        {
            if (t == typeof(string))
            {
                w.WriteStringValue((string)v ?? "");
            }
            else if (t == typeof(bool))
            {
                w.WriteBooleanValue((bool)v);
            }
            else if (t == typeof(float))
            {
                w.WriteNumberValue((float)v);
            }
            else if (t == typeof(double))
            {
                w.WriteNumberValue((double)v);
            }
            else if (t == typeof(ulong))
            {
                w.WriteNumberValue((ulong)v);
            }
            else if (t.IsPrimitive || t.IsEnum)
            {
                w.WriteNumberValue(Convert.ToInt64(v));
            }
            else if (t.IsArray || IsList(t))
            {
                w.WriteStartArray();
                if (v != null)
                {
                    foreach (object item in (IList)v)
                    {
                        WriteValue(w, ElementType(t), item);
                    }
                }
                w.WriteEndArray();
            }
            else
            {
                WriteObject(w, t, v ?? New(t));
            }
        }

        private static void ReadObject(JsonElement e, object obj)
        {
            if (e.ValueKind != JsonValueKind.Object)
            {
                return;
            }
            foreach (FieldInfo f in Fields(obj.GetType()))
            {
                if (e.TryGetProperty(f.Name, out JsonElement p))
                {
                    f.SetValue(obj, ReadValue(p, f.FieldType, f.GetValue(obj)));
                }
            }
        }

        /// <summary>The value of e as type t; a value of the wrong kind leaves current unchanged.</summary>
        private static object ReadValue(JsonElement e, Type t, object current)
        {
            if (t == typeof(string))
            {
                return e.ValueKind == JsonValueKind.String ? e.GetString() : current;
            }
            if (t == typeof(bool))
            {
                return e.ValueKind == JsonValueKind.True || e.ValueKind == JsonValueKind.False ? e.GetBoolean() : current;
            }
            if (t.IsPrimitive || t.IsEnum)
            {
                if (e.ValueKind != JsonValueKind.Number)
                {
                    return current;
                }
                if (t == typeof(float) || t == typeof(double))
                {
                    return Convert.ChangeType(e.GetDouble(), t);
                }
                if (t == typeof(ulong))
                {
                    return e.GetUInt64();
                }
                long l = e.TryGetInt64(out long exact) ? exact : (long)e.GetDouble();
                return t.IsEnum ? Enum.ToObject(t, l) : Convert.ChangeType(l, t);
            }
            if (t.IsArray || IsList(t))
            {
                if (e.ValueKind != JsonValueKind.Array)
                {
                    return current;
                }
                Type et = ElementType(t);
                IList list = t.IsArray ? Array.CreateInstance(et, e.GetArrayLength()) : (IList)Activator.CreateInstance(t);
                int i = 0;
                foreach (JsonElement item in e.EnumerateArray())
                {
                    object value = ReadValue(item, et, et.IsValueType ? Activator.CreateInstance(et) : null);
                    if (t.IsArray)
                    {
                        list[i++] = value;
                    }
                    else
                    {
                        list.Add(value);
                    }
                }
                return list;
            }
            if (e.ValueKind != JsonValueKind.Object)
            {
                return current;
            }
            object obj = current ?? New(t);
            ReadObject(e, obj);
            return obj;
        }
    }
}
