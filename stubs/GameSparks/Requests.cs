// Stand-in for the GameSparks SDK's requests (the online server's calls): sign-in answers success with the
// user's id, events and leaderboards are answered by the backend object in GS.Backend.
using System.Collections.Generic;
using GameSparks.Api.Responses;
using GameSparks.Core;

namespace GameSparks.Api.Requests
{
    public class AuthenticationRequest : GSTypedRequest<AuthenticationRequest, AuthenticationResponse>
    {
        public AuthenticationRequest SetUserName(string userName)
        {
            return this;
        }

        public AuthenticationRequest SetPassword(string password)
        {
            return this;
        }

        /// <summary>
        /// Signs in whatever user name and password were set, since both setters drop them; the
        /// GameSparks service instead rejects wrong credentials with an error response.
        /// </summary>
        internal override AuthenticationResponse Answer()
        {
            return AuthenticationResponse.SignIn();
        }
    }

    public class RegistrationRequest : GSTypedRequest<RegistrationRequest, AuthenticationResponse>
    {
        public RegistrationRequest SetUserName(string userName)
        {
            return this;
        }

        public RegistrationRequest SetPassword(string password)
        {
            return this;
        }

        public RegistrationRequest SetDisplayName(string displayName)
        {
            return this;
        }

        /// <summary>
        /// Always succeeds and keeps none of the name, password or display name set; the GameSparks
        /// service can refuse a registration, for example when the user name is already taken.
        /// </summary>
        internal override AuthenticationResponse Answer()
        {
            return AuthenticationResponse.SignIn();
        }
    }

    public class DeviceAuthenticationRequest : GSTypedRequest<DeviceAuthenticationRequest, AuthenticationResponse>
    {
        internal override AuthenticationResponse Answer()
        {
            return AuthenticationResponse.SignIn();
        }
    }

    public class FacebookConnectRequest : GSTypedRequest<FacebookConnectRequest, AuthenticationResponse>
    {
        /// <summary>
        /// The token is dropped, so any token signs in; GameSparks checks it with Facebook.
        /// </summary>
        public FacebookConnectRequest SetAccessToken(string accessToken)
        {
            return this;
        }

        internal override AuthenticationResponse Answer()
        {
            return AuthenticationResponse.SignIn();
        }
    }

    public class GooglePlusConnectRequest : GSTypedRequest<GooglePlusConnectRequest, AuthenticationResponse>
    {
        public GooglePlusConnectRequest SetCode(string code)
        {
            return this;
        }

        internal override AuthenticationResponse Answer()
        {
            return AuthenticationResponse.SignIn();
        }
    }

    public class ChangeUserDetailsRequest : GSTypedRequest<ChangeUserDetailsRequest, ChangeUserDetailsResponse>
    {
        string displayName;

        public ChangeUserDetailsRequest SetDisplayName(string displayName)
        {
            this.displayName = displayName;
            return this;
        }

        internal override ChangeUserDetailsResponse Answer()
        {
            ChangeUserDetailsResponse response = new ChangeUserDetailsResponse();
            // The backend keeps the name with the player's data when it takes it.
            if (GS.Backend != null && GS.Backend.GetType().GetMethod("ChangeUserDetails") != null)
            {
                GS.Answer(response, "ChangeUserDetails", new List<object> { displayName });
            }
            return response;
        }
    }

    public class PushRegistrationRequest : GSTypedRequest<PushRegistrationRequest, PushRegistrationResponse>
    {
        string deviceOS;
        string pushId;

        public PushRegistrationRequest SetDeviceOS(string deviceOS)
        {
            this.deviceOS = deviceOS;
            return this;
        }

        public PushRegistrationRequest SetPushId(string pushId)
        {
            this.pushId = pushId;
            return this;
        }

        /// <summary>
        /// No push service is contacted: the id is newly generated and only logged.
        /// </summary>
        internal override PushRegistrationResponse Answer()
        {
            PushRegistrationResponse response = new PushRegistrationResponse { RegistrationId = GS.NewId() };
            UnityEngine.Debug.Log("GameSparks: push id " + pushId + " (" + deviceOS + ") registered as " + response.RegistrationId);
            return response;
        }
    }

    // Answered by the backend's public method named after the event key, given the attribute values in the
    // order they were set; the first value set for a key wins.
    public class LogEventRequest : GSTypedRequest<LogEventRequest, LogEventResponse>
    {
        string eventKey;
        readonly List<string> keys = new List<string>();
        readonly List<object> values = new List<object>();

        public LogEventRequest SetEventKey(string eventKey)
        {
            this.eventKey = eventKey;
            return this;
        }

        public LogEventRequest SetEventAttribute(string key, string value)
        {
            return SetAttribute(key, value);
        }

        public LogEventRequest SetEventAttribute(string key, long value)
        {
            return SetAttribute(key, value);
        }

        LogEventRequest SetAttribute(string key, object value)
        {
            if (!keys.Contains(key))
            {
                keys.Add(key);
                values.Add(value);
            }
            return this;
        }

        internal override LogEventResponse Answer()
        {
            LogEventResponse response = new LogEventResponse();
            GS.Answer(response, eventKey, values);
            return response;
        }
    }

    // Answered by the backend's public method named after the short code, given the entry count.
    public class LeaderboardDataRequest : GSTypedRequest<LeaderboardDataRequest, LeaderboardDataResponse>
    {
        string shortCode;
        long? entryCount;

        public LeaderboardDataRequest SetLeaderboardShortCode(string shortCode)
        {
            this.shortCode = shortCode;
            return this;
        }

        public LeaderboardDataRequest SetEntryCount(long entryCount)
        {
            this.entryCount = entryCount;
            return this;
        }

        internal override LeaderboardDataResponse Answer()
        {
            LeaderboardDataResponse response = new LeaderboardDataResponse();
            List<object> args = new List<object>();
            if (entryCount.HasValue) args.Add(entryCount.Value);
            GS.Answer(response, shortCode, args);
            return response;
        }
    }
}
