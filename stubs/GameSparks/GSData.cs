// Stand-in for the GameSparks SDK's GSData (the online server's data bag): a dictionary with typed getters and JSON text.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Text;
using UnityEngine;

namespace GameSparks.Core
{
    public class GSData
    {
        public GSData() : this(new Dictionary<string, object>())
        {
        }

        public GSData(IDictionary<string, object> data)
        {
            BaseData = data;
        }

        public IDictionary<string, object> BaseData { get; private set; }

        public object this[string key]
        {
            get { return Get(key); }
        }

        public string JSON
        {
            get
            {
                StringBuilder sb = new StringBuilder();
                Write(sb, this);
                return sb.ToString();
            }
        }

        public override string ToString()
        {
            return JSON;
        }

        public bool ContainsKey(string key)
        {
            return BaseData.ContainsKey(key);
        }

        public string GetString(string key)
        {
            return Get(key) as string;
        }

        public int? GetInt(string key)
        {
            return ToInt(Get(key));
        }

        public float? GetFloat(string key)
        {
            object v = Get(key);
            if (v is float) return (float)v;
            if (v is double) return (float)(double)v;
            if (v is int) return (int)v;
            if (v is long) return (long)v;
            return null;
        }

        public bool? GetBoolean(string key)
        {
            object v = Get(key);
            if (v is bool) return (bool)v;
            return null;
        }

        public GSData GetGSData(string key)
        {
            return AsGSData(Get(key));
        }

        public List<GSData> GetGSDataList(string key)
        {
            return ListOf<GSData>(Get(key), AsGSData);
        }

        public List<int> GetIntList(string key)
        {
            return ListOf<int>(Get(key), v => ToInt(v));
        }

        public List<string> GetStringList(string key)
        {
            return ListOf<string>(Get(key), v => v as string);
        }

        object Get(string key)
        {
            object v;
            return BaseData.TryGetValue(key, out v) ? v : null;
        }

        static int? ToInt(object v)
        {
            if (v is int) return (int)v;
            if (v is long) return (int)(long)v;
            if (v is double) return (int)(double)v;
            return null;
        }

        static GSData AsGSData(object v)
        {
            if (v is GSData) return (GSData)v;
            if (v is IDictionary<string, object>) return new GSData((IDictionary<string, object>)v);
            IDictionary d = v as IDictionary;
            if (d == null) return null;
            Dictionary<string, object> copy = new Dictionary<string, object>();
            foreach (DictionaryEntry e in d) copy[e.Key.ToString()] = e.Value;
            return new GSData(copy);
        }

        // A List<T> as it is; the SDK's parsed form, a List<object>, converted item by item; anything else null.
        static List<T> ListOf<T>(object v, Func<object, object> convert)
        {
            if (v is List<T>) return (List<T>)v;
            List<object> raw = v as List<object>;
            if (raw == null) return null;
            List<T> list = new List<T>();
            foreach (object o in raw)
            {
                object t = convert(o);
                if (t == null) return null;
                list.Add((T)t);
            }
            return list;
        }

        static void Write(StringBuilder sb, object v)
        {
            if (v == null) sb.Append("null");
            else if (v is string || v is char) JsonUtility.WriteString(sb, v.ToString());
            else if (v is bool) sb.Append((bool)v ? "true" : "false");
            else if (v is DateTime) JsonUtility.WriteString(sb, ((DateTime)v).ToString("o", CultureInfo.InvariantCulture));
            else if (v is Enum) sb.Append(Convert.ToInt64(v));
            else if (v is IFormattable && v.GetType().IsPrimitive || v is decimal) sb.Append(((IFormattable)v).ToString(null, CultureInfo.InvariantCulture));
            else if (v is GSData) Write(sb, ((GSData)v).BaseData);
            else if (v is IDictionary)
            {
                sb.Append('{');
                bool first = true;
                foreach (DictionaryEntry e in (IDictionary)v)
                {
                    if (!first) sb.Append(',');
                    first = false;
                    JsonUtility.WriteString(sb, e.Key.ToString());
                    sb.Append(':');
                    Write(sb, e.Value);
                }
                sb.Append('}');
            }
            else if (v is IDictionary<string, object>) Write(sb, new Dictionary<string, object>((IDictionary<string, object>)v));
            else if (v is IEnumerable)
            {
                sb.Append('[');
                bool first = true;
                foreach (object o in (IEnumerable)v)
                {
                    if (!first) sb.Append(',');
                    first = false;
                    Write(sb, o);
                }
                sb.Append(']');
            }
            else
            {
                sb.Append('{');
                bool first = true;
                foreach (FieldInfo f in v.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
                {
                    if (!first) sb.Append(',');
                    first = false;
                    JsonUtility.WriteString(sb, f.Name);
                    sb.Append(':');
                    Write(sb, f.GetValue(v));
                }
                sb.Append('}');
            }
        }
    }
}
