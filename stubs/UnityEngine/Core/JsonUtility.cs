// Stand-in for the engine's JsonUtility: public and [SerializeField] fields of serializable types, enums as numbers.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using UnityEngine.Serialization;

namespace UnityEngine
{
    public static class JsonUtility
    {
        public static string ToJson(object obj) => ToJson(obj, false);
        public static string ToJson(object obj, bool prettyPrint)
        {
            if (obj == null) return "";
            var ms = new MemoryStream();
            using (var w = new Utf8JsonWriter(ms, new JsonWriterOptions { Indented = prettyPrint, Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping }))
                WriteObject(w, obj, 0);
            return Encoding.UTF8.GetString(ms.ToArray());
        }

        public static T FromJson<T>(string json) => (T)FromJson(json, typeof(T));
        public static object FromJson(string json, Type type)
        {
            if (string.IsNullOrEmpty(json)) return null;
            if (typeof(Object).IsAssignableFrom(type)) throw new ArgumentException("Cannot deserialize JSON to new instances of type '" + type.Name + ".'");
            object obj = New(type);
            FromJsonOverwrite(json, obj);
            return obj;
        }
        // As the engine's serializer: the parameterless constructor if there is one, else no constructor at all.
        static object New(Type t) => t.IsValueType || t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
            ? Activator.CreateInstance(t, true) : System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t);
        public static void FromJsonOverwrite(string json, object objectToOverwrite)
        {
            // Malformed text makes JsonDocument.Parse throw a JsonException in this stub, whereas
            // Unity reports a JSON parse error as an ArgumentException.
            using (var doc = JsonDocument.Parse(json)) ReadObject(doc.RootElement, objectToOverwrite, 0);
        }

        static IEnumerable<FieldInfo> Fields(Type type)
        {
            var chain = new List<Type>();
            for (Type t = type; t != null && t != typeof(object) && t != typeof(ValueType) && !Cloner.bases.Contains(t); t = t.BaseType) chain.Insert(0, t);
            foreach (var t in chain)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (Cloner.IsSerialized(f) && Supported(f.FieldType)) yield return f;
        }
        static bool IsList(Type t) => t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>);
        static Type ElementType(Type t) => t.IsArray ? t.GetElementType() : IsList(t) ? t.GetGenericArguments()[0] : null;
        static bool Supported(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            Type e = ElementType(t);
            if (e != null) return ElementType(e) == null && (t.IsArray ? t.GetArrayRank() == 1 : true) && Supported(e);
            return !t.IsAbstract && !t.IsGenericTypeDefinition && !typeof(Delegate).IsAssignableFrom(t) && (t.IsDefined(typeof(SerializableAttribute), false) || t.Assembly == typeof(Object).Assembly && t.IsValueType);
        }

        static void WriteObject(Utf8JsonWriter w, object obj, int depth)
        {
            w.WriteStartObject();
            if (obj != null && depth <= 10)
                foreach (var f in Fields(obj.GetType()))
                {
                    w.WritePropertyName(f.Name);
                    WriteValue(w, f.GetValue(obj), f.FieldType, depth);
                }
            w.WriteEndObject();
        }

        static void WriteValue(Utf8JsonWriter w, object v, Type t, int depth)
        {
            if (t == typeof(string)) w.WriteStringValue((string)v ?? "");
            else if (t == typeof(bool)) w.WriteBooleanValue((bool)v);
            else if (t.IsEnum) w.WriteNumberValue(Convert.ToInt64(v));
            else if (t == typeof(float) || t == typeof(double))
            {
                double d = Convert.ToDouble(v);
                if (double.IsNaN(d) || double.IsInfinity(d)) w.WriteRawValue(double.IsNaN(d) ? "NaN" : d > 0 ? "Infinity" : "-Infinity", true);
                else if (t == typeof(float)) w.WriteNumberValue((float)v); else w.WriteNumberValue(d);
            }
            else if (t == typeof(char)) w.WriteNumberValue((char)v);
            else if (t == typeof(ulong)) w.WriteNumberValue((ulong)v);
            else if (t.IsPrimitive) w.WriteNumberValue(Convert.ToInt64(v));
            else if (typeof(Object).IsAssignableFrom(t))
            {
                w.WriteStartObject(); w.WriteNumber("instanceID", v is Object o && o ? o.GetInstanceID() : 0); w.WriteEndObject();
            }
            else if (ElementType(t) is Type e)
            {
                w.WriteStartArray();
                if (v != null) foreach (var x in (IEnumerable)v) WriteValue(w, x, e, depth);
                w.WriteEndArray();
            }
            else WriteObject(w, v ?? (depth < 10 ? New(t) : null), depth + 1);
        }

        static void ReadObject(JsonElement el, object obj, int depth)
        {
            if (el.ValueKind != JsonValueKind.Object) return;
            foreach (var f in Fields(obj.GetType()))
            {
                if (!el.TryGetProperty(f.Name, out var v))
                {
                    bool found = false;
                    foreach (FormerlySerializedAsAttribute a in f.GetCustomAttributes(typeof(FormerlySerializedAsAttribute), false))
                        if (el.TryGetProperty(a.oldName, out v)) { found = true; break; }
                    if (!found) continue;
                }
                if (typeof(Object).IsAssignableFrom(f.FieldType)) continue;
                f.SetValue(obj, ReadValue(v, f.FieldType, f.GetValue(obj), depth));
            }
        }

        static object ReadValue(JsonElement v, Type t, object current, int depth)
        {
            if (t == typeof(string)) return v.ValueKind == JsonValueKind.String ? v.GetString() : v.ValueKind == JsonValueKind.Null ? null : v.GetRawText();
            if (t == typeof(bool)) return v.ValueKind == JsonValueKind.True || v.ValueKind == JsonValueKind.Number && v.GetDouble() != 0;
            if (t.IsEnum) return Enum.ToObject(t, (long)Number(v));
            if (t == typeof(char)) return (char)Number(v);
            if (t.IsPrimitive) return Convert.ChangeType(t == typeof(float) || t == typeof(double) ? Number(v) : Math.Round(Number(v)), t);
            Type e = ElementType(t);
            if (e != null)
            {
                var items = new List<object>();
                if (v.ValueKind == JsonValueKind.Array)
                    foreach (var x in v.EnumerateArray()) items.Add(typeof(Object).IsAssignableFrom(e) ? null : ReadValue(x, e, null, depth));
                if (t.IsArray) { var a = Array.CreateInstance(e, items.Count); for (int i = 0; i < a.Length; i++) a.SetValue(items[i], i); return a; }
                var l = (IList)Activator.CreateInstance(t);
                foreach (var x in items) l.Add(x);
                return l;
            }
            object o = current ?? New(t);
            if (depth < 10) ReadObject(v, o, depth + 1);
            return o;
        }

        static double Number(JsonElement v)
        {
            switch (v.ValueKind)
            {
                case JsonValueKind.Number: return v.GetDouble();
                case JsonValueKind.String: return double.TryParse(v.GetString(), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out var d) ? d : 0;
                case JsonValueKind.True: return 1;
                default: return 0;
            }
        }
    }
}
