// Stand-in for Unity's Social API (UnityEngine.SocialPlatforms): Social.Active is the platform in use (the
// Google Play Games stand-in sets itself on Activate); by default a local platform whose sign-in succeeds with
// StandIn.PlayerId as id and "Player <id>" as user name, and which records the achievements progress and scores
// it is given and answers true. Answers come on the next frame.
using System;
using System.Collections.Generic;
using UnityEngine.SocialPlatforms;

namespace UnityEngine.SocialPlatforms
{
    public interface IUserProfile
    {
        string id { get; }
        string userName { get; }
    }

    public interface ILocalUser : IUserProfile
    {
        void Authenticate(Action<bool> callback);
        bool authenticated { get; }
    }

    public interface ISocialPlatform
    {
        ILocalUser localUser { get; }
        void ReportProgress(string achievementID, double progress, Action<bool> callback);
        void ReportScore(long score, string board, Action<bool> callback);
    }

    public class LocalSocialPlatform : ISocialPlatform
    {
        sealed class LocalUser : ILocalUser
        {
            public string id
            {
                get { return StandIn.PlayerId; }
            }

            public string userName
            {
                get { return "Player " + StandIn.PlayerId; }
            }

            public bool authenticated { get; private set; }

            public void Authenticate(Action<bool> callback)
            {
                StandIn.NextFrame(() =>
                {
                    authenticated = true;
                    if (callback != null)
                        callback(true);
                });
            }
        }

        readonly LocalUser user = new LocalUser();

        public List<KeyValuePair<string, double>> ReportedProgress { get; } = new List<KeyValuePair<string, double>>();
        public List<KeyValuePair<string, long>> ReportedScores { get; } = new List<KeyValuePair<string, long>>();

        public ILocalUser localUser
        {
            get { return user; }
        }

        public void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            ReportedProgress.Add(new KeyValuePair<string, double>(achievementID, progress));
            Answer(callback);
        }

        public void ReportScore(long score, string board, Action<bool> callback)
        {
            ReportedScores.Add(new KeyValuePair<string, long>(board, score));
            Answer(callback);
        }

        static void Answer(Action<bool> callback)
        {
            if (callback != null)
                StandIn.NextFrame(() => callback(true));
        }
    }
}

namespace UnityEngine
{
    public sealed class Social
    {
        static ISocialPlatform active;

        // Setting null goes back to a fresh local platform.
        public static ISocialPlatform Active
        {
            get { return active ?? (active = new LocalSocialPlatform()); }
            set { active = value; }
        }

        public static ILocalUser localUser
        {
            get { return Active.localUser; }
        }

        public static void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            Active.ReportProgress(achievementID, progress, callback);
        }

        public static void ReportScore(long score, string board, Action<bool> callback)
        {
            Active.ReportScore(score, board, callback);
        }
    }
}
