// Stand-in for Unity's social API (UnityEngine.Social and namespace UnityEngine.SocialPlatforms; the
// imported-only namespace UnityEngine.SocialPlatforms.GameCenter holds nothing public): a local platform
// where the local player signs in at once, and achievements and scores are kept in memory and answered
// from it (readable through UnityStandIn.SdkHost.Achievements and .Scores).
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SocialPlatforms;
using UnityStandIn;

namespace UnityEngine.SocialPlatforms
{
    public enum UserScope
    {
        Global,
        FriendsOnly,
    }

    public interface IUserProfile
    {
        string userName { get; }
        string id { get; }
    }

    public interface ILocalUser : IUserProfile
    {
        void Authenticate(Action<bool, string> callback);
        bool authenticated { get; }
        bool underage { get; }
    }

    public interface IAchievement
    {
        string id { get; }
        double percentCompleted { get; }
        bool completed { get; }
    }

    public interface ISocialPlatform
    {
        ILocalUser localUser { get; }
    }
}

namespace UnityEngine.SocialPlatforms.GameCenter
{
    // A namespace exists in a compiled assembly only through a type: an internal marker.
    internal static class NamespaceMarker
    {
    }
}

namespace UnityEngine
{
    public static class Social
    {
        sealed class LocalUser : ILocalUser
        {
            public string userName => "Local player";
            public string id => "local-player";
            public bool underage => false;
            public bool authenticated { get; set; }

            public void Authenticate(Action<bool, string> callback)
            {
                authenticated = true;
                Debug.Log("[Social] local player signed in");
                callback?.Invoke(true, null);
            }
        }

        sealed class LocalPlatform : ISocialPlatform
        {
            public ILocalUser localUser => s_User;
            public override string ToString() => "Local social platform";
        }

        sealed class Achievement : IAchievement
        {
            public Achievement(string id, double percent) { this.id = id; percentCompleted = percent; }
            public string id { get; }
            public double percentCompleted { get; }
            public bool completed => percentCompleted >= 100.0;
        }

        static readonly LocalUser s_User = new LocalUser();
        static readonly LocalPlatform s_Platform = new LocalPlatform();
        internal static readonly Dictionary<string, double> s_Achievements = new Dictionary<string, double>();

        public static ISocialPlatform Active => s_Platform;
        public static ILocalUser localUser => s_User;

        /// <summary>Answers with every achievement reported so far (none when signed out).</summary>
        public static void LoadAchievements(Action<IAchievement[]> callback)
        {
            IAchievement[] list = s_User.authenticated
                ? s_Achievements.Select(kv => (IAchievement)new Achievement(kv.Key, kv.Value)).ToArray()
                : Array.Empty<IAchievement>();
            callback?.Invoke(list);
        }

        /// <summary>Keeps the highest progress reported for the achievement; fails when signed out.</summary>
        public static void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            bool ok = s_User.authenticated && !string.IsNullOrEmpty(achievementID);
            if (ok)
            {
                s_Achievements.TryGetValue(achievementID, out double old);
                s_Achievements[achievementID] = Math.Max(old, progress);
                Debug.Log($"[Social] achievement {achievementID}: {s_Achievements[achievementID]}%");
            }
            callback?.Invoke(ok);
        }

        /// <summary>Keeps the score for the leaderboard; fails when signed out.</summary>
        public static void ReportScore(long score, string board, Action<bool> callback)
        {
            bool ok = s_User.authenticated && !string.IsNullOrEmpty(board);
            if (ok)
            {
                SdkHost.Scores.Add(new ReportedScore(board, score));
                Debug.Log($"[Social] score {score} on {board}");
            }
            callback?.Invoke(ok);
        }

        public static void ShowAchievementsUI()
        {
            SdkHost.SocialScreens.Add("achievements");
            Debug.Log("[Social] achievements screen shown");
        }

        public static void ShowLeaderboardUI()
        {
            SdkHost.SocialScreens.Add("leaderboard");
            Debug.Log("[Social] leaderboard screen shown");
        }

        internal static void ResetState()
        {
            s_User.authenticated = false;
            s_Achievements.Clear();
        }
    }
}
