// Stand-in for the Google Play Games plug-in (GooglePlayGames, GooglePlayGames.BasicApi).
// PlayGamesPlatform hands every call on to the engine's local social platform, whose sign-in succeeds
// with StandIn.PlayerId; Activate makes it UnityEngine.Social.Active. The leaderboard and achievement
// screens show nothing; Shown records which was asked for ("achievements", "leaderboard:<id>") and it is
// printed to StandIn.Output ("[play games] leaderboard:<id> view opened").
using System;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using GooglePlayGames.BasicApi;

namespace GooglePlayGames.BasicApi
{
    public struct PlayGamesClientConfiguration
    {
        public class Builder
        {
            public PlayGamesClientConfiguration Build()
            {
                return new PlayGamesClientConfiguration();
            }
        }
    }
}

namespace GooglePlayGames
{
    public class PlayGamesPlatform : ISocialPlatform
    {
        static PlayGamesPlatform instance;

        internal readonly LocalSocialPlatform local = new LocalSocialPlatform();

        internal readonly System.Collections.Generic.List<string> Shown = new System.Collections.Generic.List<string>();

        public static bool DebugLogEnabled { get; set; }

        public static PlayGamesPlatform Instance
        {
            get { return instance ?? (instance = new PlayGamesPlatform()); }
        }

        public static void InitializeInstance(PlayGamesClientConfiguration configuration)
        {
            instance = new PlayGamesPlatform();
        }

        public static PlayGamesPlatform Activate()
        {
            Social.Active = Instance;
            return Instance;
        }

        public ILocalUser localUser
        {
            get { return local.localUser; }
        }

        public void Authenticate(Action<bool> callback)
        {
            local.localUser.Authenticate(callback);
        }

        public void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            local.ReportProgress(achievementID, progress, callback);
        }

        public void ReportScore(long score, string board, Action<bool> callback)
        {
            local.ReportScore(score, board, callback);
        }

        public void ShowAchievementsUI()
        {
            Show("achievements");
        }

        public void ShowLeaderboardUI(string leaderboardId)
        {
            Show("leaderboard:" + leaderboardId);
        }

        void Show(string view)
        {
            Shown.Add(view);
            StandIn.Output.WriteLine("[play games] " + view + " view opened");
        }
    }
}
