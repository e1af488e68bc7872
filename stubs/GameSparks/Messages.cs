// Stand-in for the GameSparks SDK's messages (what the online server pushes); this stand-in pushes none.
using System;

namespace GameSparks.Api.Messages
{
    public class GSMessage
    {
        public string Title { get; }

        public string Summary { get; }
    }

    public class ScriptMessage : GSMessage
    {
        public static Action<ScriptMessage> Listener;
    }
}
