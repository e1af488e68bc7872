// Stand-in for the Unity engine's JsonUtility (headless): the serialized fields of an object as JSON. Enums as
// numbers, null strings as "", null nested objects as default ones, engine object references as instance ids.
using System;
using System.Collections;
using System.Globalization;
using System.Reflection;
using System.Text;
using System.Text.Json;

namespace UnityEngine
{
    public static class JsonUtility
    {
        public static string ToJson(object obj)
        {
            var sb = new StringBuilder();
            WriteObject(sb, obj, 0);
            return sb.ToString();
        }

        public static T FromJson<T>(string json)
        {
            if (string.IsNullOrEmpty(json)) return default;
            // A T derived from the engine's Object, such as a MonoBehaviour or ScriptableObject,
            // is built and filled here, whereas Unity's FromJson throws an ArgumentException for
            // such types.
            object obj = Serialization.New(typeof(T));
            using JsonDocument doc = JsonDocument.Parse(json);
            if (doc.RootElement.ValueKind != JsonValueKind.Object) throw new ArgumentException("JSON must represent an object type.");
            Populate(obj, doc.RootElement, 0);
            return (T)obj;
        }

        static void WriteObject(StringBuilder sb, object obj, int depth)
        {
            FieldInfo[] fields = Serialization.Fields(obj.GetType());
            sb.Append('{');
            for (int i = 0; i < fields.Length; i++)
            {
                if (i > 0) sb.Append(',');
                WriteString(sb, fields[i].Name);
                sb.Append(':');
                WriteValue(sb, fields[i].GetValue(obj), fields[i].FieldType, depth + 1);
            }
            sb.Append('}');
        }

        static void WriteValue(StringBuilder sb, object v, Type type, int depth)
        {
            if (typeof(Object).IsAssignableFrom(type))
            {
                sb.Append("{\"instanceID\":").Append(v is Object o && o ? o.GetInstanceID() : 0).Append('}');
                return;
            }
            Type element = Serialization.ElementType(type);
            if (element != null)
            {
                sb.Append('[');
                int i = 0;
                if (v != null)
                    foreach (object item in (IEnumerable)v)
                    {
                        if (i++ > 0) sb.Append(',');
                        WriteValue(sb, item, element, depth);
                    }
                sb.Append(']');
                return;
            }
            switch (v)
            {
                case null when type == typeof(string): sb.Append("\"\""); return;
                case string s: WriteString(sb, s); return;
                case bool b: sb.Append(b ? "true" : "false"); return;
                case float f: sb.Append(f.ToString("R", CultureInfo.InvariantCulture)); return;
                case double d: sb.Append(d.ToString("R", CultureInfo.InvariantCulture)); return;
                case Enum e: sb.Append(Convert.ToInt64(e, CultureInfo.InvariantCulture)); return;
                case char c: sb.Append((int)c); return;
                case IConvertible n: sb.Append(Convert.ToString(n, CultureInfo.InvariantCulture)); return;
            }
            if (depth > 10) { sb.Append("{}"); return; }
            WriteObject(sb, v ?? Serialization.New(type), depth);
        }

        // Also GSData's JSON text.
        internal static void WriteString(StringBuilder sb, string s)
        {
            sb.Append('"');
            foreach (char c in s)
            {
                switch (c)
                {
                    case '"': sb.Append("\\\""); break;
                    case '\\': sb.Append("\\\\"); break;
                    case '\n': sb.Append("\\n"); break;
                    case '\r': sb.Append("\\r"); break;
                    case '\t': sb.Append("\\t"); break;
                    default:
                        if (c < ' ') sb.Append("\\u").Append(((int)c).ToString("x4"));
                        else sb.Append(c);
                        break;
                }
            }
            sb.Append('"');
        }

        static void Populate(object obj, JsonElement e, int depth)
        {
            foreach (FieldInfo f in Serialization.Fields(obj.GetType()))
                if (e.TryGetProperty(f.Name, out JsonElement value))
                    f.SetValue(obj, Read(value, f.FieldType, f.GetValue(obj), depth + 1));
        }

        static object Read(JsonElement e, Type type, object existing, int depth)
        {
            if (typeof(Object).IsAssignableFrom(type)) return existing;
            if (type == typeof(string)) return e.ValueKind == JsonValueKind.String ? e.GetString() : existing;
            if (type == typeof(bool)) return e.ValueKind == JsonValueKind.True;
            if (type.IsEnum) return Enum.ToObject(type, e.GetInt64());
            if (type == typeof(char)) return (char)e.GetInt32();
            if (type.IsPrimitive)
                return e.TryGetInt64(out long l) && type != typeof(float) && type != typeof(double)
                    ? Convert.ChangeType(l, type, CultureInfo.InvariantCulture)
                    : Convert.ChangeType(e.GetDouble(), type, CultureInfo.InvariantCulture);
            Type element = Serialization.ElementType(type);
            if (element != null)
            {
                if (e.ValueKind != JsonValueKind.Array) return existing;
                var items = new ArrayList();
                foreach (JsonElement item in e.EnumerateArray()) items.Add(Read(item, element, null, depth));
                if (type.IsArray) return items.ToArray(element);
                IList list = (IList)Activator.CreateInstance(type);
                foreach (object item in items) list.Add(item);
                return list;
            }
            if (e.ValueKind != JsonValueKind.Object || depth > 10) return existing;
            object obj = existing ?? Serialization.New(type);
            Populate(obj, e, depth);
            return obj;
        }
    }
}
