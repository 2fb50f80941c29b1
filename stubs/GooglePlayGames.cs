// Stand-in for Google Play Games (GooglePlayGames, GooglePlayGames.BasicApi): configures and
// activates nothing; sign-in and leaderboards stay with Social's local platform.
using System;

namespace GooglePlayGames.BasicApi
{
    public class PlayGamesClientConfiguration
    {
        public class Builder
        {
            public PlayGamesClientConfiguration Build() => new PlayGamesClientConfiguration();
        }
    }
}

namespace GooglePlayGames
{
    public static class PlayGamesPlatform
    {
        public static bool DebugLogEnabled;
        public static void InitializeInstance(BasicApi.PlayGamesClientConfiguration configuration) { }
        public static void Activate() => Console.WriteLine("[play games] activated; the local platform serves sign-in and leaderboards");
    }
}
