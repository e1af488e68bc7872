// Stand-in for the Firebase SDK's messaging (push): the device has one generated token, which each TokenReceived
// handler hears once, on the frame after it subscribes (subscribing may happen off the main thread); no messages come.
using System;
using UnityEngine;

namespace Firebase.Messaging
{
    public static class FirebaseMessaging
    {
        static readonly object gate = new object();
        static readonly string token = Guid.NewGuid().ToString("N") + Guid.NewGuid().ToString("N");
        static EventHandler<TokenReceivedEventArgs> tokenReceived;

        public static event EventHandler<TokenReceivedEventArgs> TokenReceived
        {
            add
            {
                lock (gate) tokenReceived += value;
                EngineLoop.Post(() =>
                {
                    bool subscribed;
                    lock (gate) subscribed = tokenReceived != null && Array.IndexOf(tokenReceived.GetInvocationList(), value) >= 0;
                    if (subscribed) value(null, new TokenReceivedEventArgs(token));
                });
            }
            remove
            {
                lock (gate) tokenReceived -= value;
            }
        }

        public static event EventHandler<MessageReceivedEventArgs> MessageReceived;
    }

    public class TokenReceivedEventArgs : EventArgs
    {
        public TokenReceivedEventArgs(string token)
        {
            Token = token;
        }

        public string Token { get; private set; }
    }

    public class MessageReceivedEventArgs : EventArgs
    {
        public FirebaseMessage Message { get; }
    }

    public class FirebaseMessage
    {
        public string From { get; }
    }
}
