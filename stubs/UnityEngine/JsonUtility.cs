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
        public static string ToJson(object obj) => ToJson(obj, false);

        public static string ToJson(object obj, bool prettyPrint)
        {
            if (obj == null) return "";
            Type t = obj.GetType();
            if (t.IsPrimitive || t.IsEnum || obj is string || Serialization.ElementType(t) != null) return "{}";
            var sb = new StringBuilder();
            WriteObject(sb, obj, prettyPrint, 0, 0);
            return sb.ToString();
        }

        public static T FromJson<T>(string json) => (T)FromJson(json, typeof(T));

        public static object FromJson(string json, Type type)
        {
            if (string.IsNullOrEmpty(json)) return null;
            if (typeof(Object).IsAssignableFrom(type))
                throw new ArgumentException($"Cannot deserialize JSON to new instances of type '{type.Name}.'");
            object obj = Serialization.New(type);
            FromJsonOverwrite(json, obj);
            return obj;
        }

        public static void FromJsonOverwrite(string json, object objectToOverwrite)
        {
            if (string.IsNullOrEmpty(json)) return;
            using JsonDocument doc = JsonDocument.Parse(json);
            if (doc.RootElement.ValueKind != JsonValueKind.Object) throw new ArgumentException("JSON must represent an object type.");
            Populate(objectToOverwrite, doc.RootElement, 0);
        }

        static void WriteObject(StringBuilder sb, object obj, bool pretty, int indent, int depth)
        {
            FieldInfo[] fields = Serialization.Fields(obj.GetType());
            sb.Append('{');
            for (int i = 0; i < fields.Length; i++)
            {
                if (i > 0) sb.Append(',');
                NewLine(sb, pretty, indent + 1);
                WriteString(sb, fields[i].Name);
                sb.Append(pretty ? ": " : ":");
                WriteValue(sb, fields[i].GetValue(obj), fields[i].FieldType, pretty, indent + 1, depth + 1);
            }
            if (fields.Length > 0) NewLine(sb, pretty, indent);
            sb.Append('}');
        }

        static void WriteValue(StringBuilder sb, object v, Type type, bool pretty, int indent, int depth)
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
                        NewLine(sb, pretty, indent + 1);
                        WriteValue(sb, item, element, pretty, indent + 1, depth);
                    }
                if (i > 0) NewLine(sb, pretty, indent);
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
            WriteObject(sb, v ?? Serialization.New(type), pretty, indent, depth);
        }

        static void WriteString(StringBuilder sb, string s)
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

        static void NewLine(StringBuilder sb, bool pretty, int indent)
        {
            if (pretty) sb.Append('\n').Append(' ', indent * 4);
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
