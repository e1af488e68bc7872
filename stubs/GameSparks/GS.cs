// Stand-in for the GameSparks SDK's GS (the online server's connection): reports the service available and
// answers events from a backend object the host hands it, all on later frames (EngineLoop.Post).
using System;
using System.Collections.Generic;
using System.Reflection;
using GameSparks.Api.Messages;
using UnityEngine;

namespace GameSparks.Core
{
    public static class GS
    {
        static Action<bool> available;

        // Each handler hears true once, two frames after it subscribes, so a Start that subscribes has run.
        public static event Action<bool> GameSparksAvailable
        {
            add
            {
                available += value;
                EngineLoop.Post(() => EngineLoop.Post(() =>
                {
                    if (available != null && Array.IndexOf(available.GetInvocationList(), value) >= 0) value(true);
                }));
            }
            remove { available -= value; }
        }

        // Host-facing: the object whose public methods answer LogEventRequest and LeaderboardDataRequest.
        public static object Backend;

        internal static string UserId;

        // Host-facing: forgets the backend, the signed-in user and every handler.
        public static void Reset()
        {
            available = null;
            Backend = null;
            UserId = null;
            ScriptMessage.Listener = null;
        }

        internal static string NewId()
        {
            return Guid.NewGuid().ToString("N").Substring(0, 24);
        }

        // Calls the backend's public method named name with args in order (longs passed as int where the
        // parameter is int) and copies the ScriptData and Errors of what it returns into response.
        internal static void Answer(GSTypedResponse response, string name, List<object> args)
        {
            MethodInfo method = Backend == null || name == null ? null : Backend.GetType().GetMethod(name);
            if (method == null)
            {
                response.SetError("No backend method " + name);
                return;
            }
            object[] values = args.ToArray();
            ParameterInfo[] parameters = method.GetParameters();
            for (int i = 0; i < values.Length && i < parameters.Length; i++)
            {
                if (values[i] is long && parameters[i].ParameterType == typeof(int)) values[i] = (int)(long)values[i];
            }
            object result;
            try
            {
                result = method.Invoke(Backend, values);
            }
            catch (Exception e)
            {
                response.SetError((e.InnerException ?? e).Message);
                return;
            }
            GSData data = Member(result, "ScriptData") as GSData;
            if (data != null) response.ScriptData = data;
            IDictionary<string, string> errors = Member(Member(result, "Errors"), "JSON") as IDictionary<string, string>;
            if (errors != null && errors.Count > 0)
            {
                Dictionary<string, object> copy = new Dictionary<string, object>();
                foreach (KeyValuePair<string, string> e in errors) copy[e.Key] = e.Value;
                response.Errors = new GSData(copy);
            }
        }

        static object Member(object o, string name)
        {
            if (o == null) return null;
            FieldInfo field = o.GetType().GetField(name);
            if (field != null) return field.GetValue(o);
            PropertyInfo property = o.GetType().GetProperty(name);
            return property == null ? null : property.GetValue(o);
        }
    }
}
