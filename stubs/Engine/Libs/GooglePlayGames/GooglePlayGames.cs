// Stand-in for the Google Play Games plugin (GooglePlayGames, GooglePlayGames.BasicApi), not available here: the
// configuration builder and the platform calls; there is no sign-in, so server auth codes are empty.
using System;
using System.Collections.Generic;

namespace GooglePlayGames.BasicApi
{
    public class PlayGamesClientConfiguration
    {
        public class Builder
        {
            public Builder AddOauthScope(string scope) { return this; }

            public Builder RequestServerAuthCode(bool forceRefresh)
            {
                return this;
            }

            public PlayGamesClientConfiguration Build() => new PlayGamesClientConfiguration
            {
            };
        }
    }
}

namespace GooglePlayGames
{
    using GooglePlayGames.BasicApi;

    public class PlayGamesPlatform
    {
        private static PlayGamesPlatform _instance;
        private static PlayGamesClientConfiguration _configuration;

        public static bool DebugLogEnabled { get; set; }

        public static PlayGamesPlatform Instance => _instance ?? (_instance = new PlayGamesPlatform());

        public static void InitializeInstance(PlayGamesClientConfiguration configuration) { _configuration = configuration; }

        public static PlayGamesPlatform Activate() => Instance;

        public string GetServerAuthCode() => string.Empty;

        public void GetAnotherServerAuthCode(bool reAuthenticateIfNeeded, Action<string> callback) => callback?.Invoke(string.Empty);
    }
}
