// Stand-in for the Google Play Games plugin's client configuration (sign-in options).
namespace GooglePlayGames.BasicApi
{
    public class PlayGamesClientConfiguration
    {
        internal bool requestServerAuthCode;

        public class Builder
        {
            readonly PlayGamesClientConfiguration configuration = new PlayGamesClientConfiguration();

            /// <summary>
            /// forceRefresh is dropped; only the request flag is kept.
            /// </summary>
            public Builder RequestServerAuthCode(bool forceRefresh)
            {
                configuration.requestServerAuthCode = true;
                return this;
            }

            public PlayGamesClientConfiguration Build()
            {
                return configuration;
            }
        }
    }
}
