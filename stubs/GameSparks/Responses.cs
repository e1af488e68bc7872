// Stand-in for the GameSparks SDK's responses (the online server's answers).
using System.Collections.Generic;
using GameSparks.Core;

namespace GameSparks.Api.Responses
{
    public class AuthenticationResponse : GSTypedResponse
    {
        public string UserId { get; internal set; }

        // Signs in the one user of this process, made on first sign-in.
        internal static AuthenticationResponse SignIn()
        {
            if (GS.UserId == null) GS.UserId = GS.NewId();
            return new AuthenticationResponse { UserId = GS.UserId };
        }
    }

    public class ChangeUserDetailsResponse : GSTypedResponse
    {
    }

    public class PushRegistrationResponse : GSTypedResponse
    {
        public string RegistrationId { get; internal set; }
    }

    public class LogEventResponse : GSTypedResponse
    {
    }

    // Its entries are the backend's ScriptData "data": one GSData per entry with "rank", "userName" and the
    // entry's own fields.
    public class LeaderboardDataResponse : GSTypedResponse
    {
        public IEnumerable<_LeaderboardData> Data
        {
            get
            {
                List<_LeaderboardData> entries = new List<_LeaderboardData>();
                List<GSData> data = ScriptData.GetGSDataList("data");
                if (data != null)
                {
                    foreach (GSData entry in data) entries.Add(new _LeaderboardData(entry));
                }
                return entries;
            }
        }

        public class _LeaderboardData
        {
            internal _LeaderboardData(GSData entry)
            {
                JSONData = entry;
            }

            public GSData JSONData { get; private set; }

            public long? Rank
            {
                get { return JSONData.GetInt("rank"); }
            }

            public string UserName
            {
                get { return JSONData.GetString("userName"); }
            }
        }
    }
}
