// Stand-in for the Facebook SDK for Unity (sign-in): a login succeeds on the next frame with a generated token.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Facebook.Unity
{
    public delegate void FacebookDelegate<T>(T result) where T : IResult;

    public interface IResult
    {
        string Error { get; }
    }

    public interface ILoginResult : IResult
    {
        AccessToken AccessToken { get; }
    }

    public class AccessToken
    {
        public static AccessToken CurrentAccessToken { get; private set; }

        public string TokenString { get; private set; }

        internal static AccessToken LogIn()
        {
            CurrentAccessToken = new AccessToken { TokenString = Guid.NewGuid().ToString("N") };
            return CurrentAccessToken;
        }
    }

    public static class FB
    {
        public static bool IsLoggedIn
        {
            get { return AccessToken.CurrentAccessToken != null; }
        }

        public static void LogInWithReadPermissions(IEnumerable<string> permissions = null, FacebookDelegate<ILoginResult> callback = null)
        {
            EngineLoop.Post(() =>
            {
                LoginResult result = new LoginResult { AccessToken = AccessToken.LogIn() };
                if (callback != null) callback(result);
            });
        }

        class LoginResult : ILoginResult
        {
            public AccessToken AccessToken { get; set; }

            public string Error
            {
                get { return null; }
            }
        }
    }
}
