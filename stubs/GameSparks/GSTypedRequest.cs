// Stand-in for the GameSparks SDK's typed request and response bases: a request answers on the next frame.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace GameSparks.Core
{
    public abstract class GSTypedRequest<TRequest, TResponse> where TResponse : GSTypedResponse
    {
        // Builds the answer when it is due.
        internal abstract TResponse Answer();

        public void Send(Action<TResponse> callback)
        {
            EngineLoop.Post(() =>
            {
                TResponse response = Answer();
                if (callback != null) callback(response);
            });
        }
    }

    public abstract class GSTypedResponse
    {
        public GSData ScriptData { get; internal set; } = new GSData();

        public GSData Errors { get; internal set; }

        public bool HasErrors
        {
            get { return Errors != null; }
        }

        internal void SetError(string message)
        {
            Errors = new GSData(new Dictionary<string, object> { { "message", message } });
        }
    }
}
