/*
 * Carries a server event result as GameSparks script data plus an optional map of error keys to
 * messages, so online and local-server replies share one shape.
 */
using System.Collections.Generic;
using GameSparks.Core;

namespace ElvaRia.Api.Responses {
    public class ServerEventResponse {
        public ErrorInfo Errors;
        public GSData ScriptData = new GSData();

        public ServerEventResponse() {
        }

        public void SetScriptData(string key, object val) {
            ScriptData.BaseData.Add(key, val);
        }

        public void SetScriptError(string key, string val) {
            // Each call replaces any earlier errors, so only the last key set is kept.
            Errors = new ErrorInfo();
            Errors.JSON.Add(key, val);
        }

        public bool HasErrors {
            get { return Errors != null && Errors.JSON != null && Errors.JSON.Count > 0; }
        }

        public class ErrorInfo {
            public Dictionary<string, string> JSON = new Dictionary<string, string>();

            public ErrorInfo() {
            }
        }
    }
}
