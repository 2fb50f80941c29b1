// Stand-in for the Unity engine's JsonUtility (UnityEngine), with Unity's rules: public and
// [SerializeField] fields only, enums as numbers, a null object in a field or array written as a
// default one, no constructor with parameters needed to read.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text.Json.Nodes;

namespace UnityEngine
{
    public static class JsonUtility
    {
        public static string ToJson(object obj) => Write(obj, obj.GetType()).ToJsonString();

        /// <summary>
        /// Malformed text throws System.Text.Json's JsonException here, where Unity throws
        /// ArgumentException.
        /// </summary>
        public static T FromJson<T>(string json) => (T)Read(JsonNode.Parse(json), typeof(T));

        /// <summary>
        /// No [Serializable] mark is needed on a field's class here. Unity skips fields whose
        /// custom class lacks that mark.
        /// </summary>
        static IEnumerable<FieldInfo> Fields(Type t)
        {
            foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                if (!f.Attributes.HasFlag(FieldAttributes.NotSerialized) && (f.IsPublic || f.GetCustomAttribute<SerializeField>() != null)) yield return f;
        }

        static object New(Type t) =>
            t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes) != null
                ? Activator.CreateInstance(t, true) : RuntimeHelpers.GetUninitializedObject(t);

        static Type ElementOf(Type t) => t.IsArray ? t.GetElementType() : t.GetGenericArguments()[0];

        static bool IsList(Type t) => t.IsArray || t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>);

        static JsonNode Write(object value, Type t)
        {
            if (t == typeof(string)) return JsonValue.Create((string)value ?? string.Empty);
            if (t.IsEnum) return JsonValue.Create(Convert.ToInt64(value));
            if (t == typeof(bool)) return JsonValue.Create((bool)value);
            if (t == typeof(float)) return JsonValue.Create((decimal)(float)value);
            if (t.IsPrimitive) return JsonValue.Create(Convert.ToDouble(value));
            if (IsList(t))
            {
                var arr = new JsonArray();
                if (value != null)
                    foreach (var item in (IEnumerable)value) arr.Add(Write(item, ElementOf(t)));
                return arr;
            }
            var obj = new JsonObject();
            // A null class field gets a fresh default object at every level, with no depth cap.
            // Unity stops such nesting at a depth of ten and warns.
            value ??= New(t);
            foreach (var f in Fields(t)) obj[f.Name] = Write(f.GetValue(value), f.FieldType);
            return obj;
        }

        static object Read(JsonNode node, Type t)
        {
            if (t == typeof(string)) return node?.GetValue<string>() ?? string.Empty;
            if (t.IsEnum) return Enum.ToObject(t, node.GetValue<long>());
            if (t == typeof(bool)) return node.GetValue<bool>();
            if (t.IsPrimitive) return Convert.ChangeType(node.GetValue<double>(), t);
            if (IsList(t))
            {
                var items = (JsonArray)node;
                var elem = ElementOf(t);
                if (t.IsArray)
                {
                    var arr = Array.CreateInstance(elem, items.Count);
                    for (int i = 0; i < items.Count; i++) arr.SetValue(Read(items[i], elem), i);
                    return arr;
                }
                var list = (IList)Activator.CreateInstance(t);
                foreach (var item in items) list.Add(Read(item, elem));
                return list;
            }
            var obj = New(t);
            var o = (JsonObject)node;
            foreach (var f in Fields(t))
                if (o.TryGetPropertyValue(f.Name, out var v)) f.SetValue(obj, Read(v, f.FieldType));
            return obj;
        }
    }
}
