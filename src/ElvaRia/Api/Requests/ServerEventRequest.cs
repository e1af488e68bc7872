/*
 * Builds a named server event with int and string attributes and sends it. Normally it goes to
 * GameSparks as a LogEventRequest. When the server manager is offline, it instead calls a method
 * of the local server object that reflection finds under the event key. Both paths hand the
 * callback a ServerEventResponse. Online errors are only logged and skip the callback. Offline,
 * the attribute values become the method's arguments in the dictionary's enumeration order, and
 * the game is saved afterwards even when no matching method exists.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using GameSparks.Api.Requests;
using GameSparks.Api.Responses;
using GameSparks.Core;
using ElvaRia.Api.Responses;
using UnityEngine;

namespace ElvaRia.Api.Requests {
    public class ServerEventRequest {
        private string eventKey;
        /// <summary>
        /// Holds every attribute so keys stay unique across types and the offline path can build
        /// its argument list; the typed maps below tell Send which SetEventAttribute overload to
        /// use.
        /// </summary>
        private Dictionary<string, object> eventAttributes = new Dictionary<string, object>();
        private Dictionary<string, string> stringEventAttributes = new Dictionary<string, string>();
        private Dictionary<string, int> intEventAttributes = new Dictionary<string, int>();

        public ServerEventRequest() {
        }

        public void SetEventKey(string _key) {
            eventKey = _key;
        }

        public void SetEventAttribute(string key, int value) {
            // A repeated key is ignored, even with the other type, so the first value set for a
            // key wins.
            if (!eventAttributes.ContainsKey(key)) {
                eventAttributes.Add(key, value);
                intEventAttributes.Add(key, value);
            }
        }

        public void SetEventAttribute(string key, string value) {
            if (!eventAttributes.ContainsKey(key)) {
                eventAttributes.Add(key, value);
                stringEventAttributes.Add(key, value);
            }
        }

        public void Send(Action<ServerEventResponse> callback) {
            if (!ApplicationManager.instance.serverManager.isOffline) {
                LogEventRequest request = new LogEventRequest();
                request.SetEventKey(eventKey);
                foreach (var key in eventAttributes.Keys) {
                    if (stringEventAttributes.ContainsKey(key)) {
                        request.SetEventAttribute(key, stringEventAttributes[key]);
                    }
                    else if (intEventAttributes.ContainsKey(key)) {
                        request.SetEventAttribute(key, intEventAttributes[key]);
                    }
                }

                // Only an error-free response reaches the callback, carrying the GameSparks script
                // data.
                request.Send(delegate (LogEventResponse response) {
                    if (!response.HasErrors) {
                        ServerEventResponse eventResponse = new ServerEventResponse();
                        eventResponse.ScriptData = response.ScriptData;
                        callback(eventResponse);
                    }
                    else {
                        Debug.LogError(response.Errors.JSON.ToString());
                    }
                });
            }
            else {
                try {
                    Type t = ApplicationManager.instance.localServer.GetType();
                    // The event key must be the name of a public method on the local server; if
                    // none matches, the callback is skipped but the save below still runs.
                    MethodInfo methodInfo = t.GetMethod(eventKey);
                    object[] paramsObj = new object[eventAttributes.Keys.Count];
                    int i = 0;
                    foreach (var item in eventAttributes.Keys) {
                        paramsObj[i] = eventAttributes[item];
                        i++;
                    }

                    if (methodInfo != null) {
                        // With no attributes the method is invoked with null arguments, as a
                        // parameterless method needs.
                        if (paramsObj.Length > 0) {
                            callback(
                                (ServerEventResponse)methodInfo.Invoke(ApplicationManager.instance.localServer,
                                    paramsObj));
                        }
                        else {
                            callback((ServerEventResponse)methodInfo.Invoke(ApplicationManager.instance.localServer,
                                null));
                        }
                    }
                    
                    ApplicationManager.instance.saveManager.SaveGame();
                }
                catch (Exception e) {
                    // Any exception, such as an argument mismatch or a return value that isn't a
                    // ServerEventResponse, ends up here and the callback is not called.
                    Debug.LogError("Reflection Error");
                    Debug.LogError(e.ToString());
                }
            }
        }
    }
}
