// Stand-in for the Facebook SDK for Unity (sign-in): a login succeeds on the next frame with a generated token.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Facebook.Unity
{
    public delegate void FacebookDelegate<T>(T result);

    public interface ILoginResult
    {
    }

    public class AccessToken
    {
        public static AccessToken CurrentAccessToken { get; private set; }

        public string TokenString { get; private set; }

        internal static void LogIn()
        {
            CurrentAccessToken = new AccessToken { TokenString = Guid.NewGuid().ToString("N") };
        }
    }

    public static class FB
    {
        public static bool IsLoggedIn
        {
            get { return AccessToken.CurrentAccessToken != null; }
        }

        /// <summary>
        /// Unlike the SDK, where the player may cancel or the login may fail, this ignores the
        /// permissions and always logs in with a new random token.
        /// </summary>
        public static void LogInWithReadPermissions(IEnumerable<string> permissions, FacebookDelegate<ILoginResult> callback)
        {
            EngineLoop.Post(() =>
            {
                AccessToken.LogIn();
                if (callback != null) callback(new LoginResult());
            });
        }

        class LoginResult : ILoginResult
        {
        }
    }
}
