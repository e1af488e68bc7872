// Stand-in for the Google Play Games plugin (sign-in): sign-in succeeds on the next frame and yields generated
// server auth codes.
using System;
using GooglePlayGames.BasicApi;
using UnityEngine;

namespace GooglePlayGames
{
    public class PlayGamesPlatform
    {
        static PlayGamesPlatform instance;

        public static bool DebugLogEnabled;

        bool authenticated;
        string authCode = string.Empty;

        PlayGamesPlatform()
        {
            localUser = new PlayGamesLocalUser(this);
        }

        public static PlayGamesPlatform Instance
        {
            get
            {
                if (instance == null) instance = new PlayGamesPlatform();
                return instance;
            }
        }

        public PlayGamesLocalUser localUser { get; private set; }

        /// <summary>
        /// Only logs; the configuration is not kept, so it changes nothing later.
        /// </summary>
        public static void InitializeInstance(PlayGamesClientConfiguration configuration)
        {
            Log("initialized, server auth code " + (configuration.requestServerAuthCode ? "requested" : "not requested"));
        }

        public void SignOut()
        {
            authenticated = false;
            authCode = string.Empty;
            Log("signed out");
        }

        // The code of the current sign-in; empty when signed out.
        public string GetServerAuthCode()
        {
            return authCode;
        }

        public void GetAnotherServerAuthCode(bool reAuthenticateIfNeeded, Action<string> callback)
        {
            EngineLoop.Post(() =>
            {
                if (authenticated || reAuthenticateIfNeeded) SignIn();
                callback(authCode);
            });
        }

        internal void SignIn()
        {
            authenticated = true;
            authCode = Guid.NewGuid().ToString("N");
            Log("signed in");
        }

        static void Log(string message)
        {
            if (DebugLogEnabled) Debug.Log("PlayGames: " + message);
        }
    }

    public class PlayGamesLocalUser
    {
        readonly PlayGamesPlatform platform;

        internal PlayGamesLocalUser(PlayGamesPlatform platform)
        {
            this.platform = platform;
        }

        /// <summary>
        /// Always succeeds on the next frame, with no account or sign-in screen, unlike the plugin,
        /// where sign-in can fail or be cancelled.
        /// </summary>
        public void Authenticate(Action<bool> callback)
        {
            EngineLoop.Post(() =>
            {
                platform.SignIn();
                callback(true);
            });
        }
    }
}
