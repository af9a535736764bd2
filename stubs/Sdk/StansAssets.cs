// Stand-in for Stan's Assets IOS Native (namespaces SA.Common.Models, SA.Common.Pattern (imported only,
// nothing public), SA.IOSNative.GameKit, SA.IOSNative.UserNotifications): result/error models, the Game Center
// leaderboard types the game reads, and a notification centre that keeps requests in memory
// (UnityStandIn.SdkHost.NotificationRequests).
using System;
using System.Collections.Generic;
using SA.Common.Models;
using UnityEngine;
using UnityStandIn;

namespace SA.Common.Models
{
    public class Error
    {
        public Error(string message) { Message = message; }

        public string Message { get; }

        public override string ToString() => Message;
    }

    public class Result
    {
        /// <summary>A successful result.</summary>
        public Result() { }

        /// <summary>A failed result.</summary>
        public Result(Error error) { Error = error; }

        public Error Error { get; }
        public bool IsSucceeded => Error == null;
    }
}

namespace SA.Common.Pattern
{
    // A namespace exists in a compiled assembly only through a type: an internal marker.
    internal static class NamespaceMarker
    {
    }
}

namespace SA.IOSNative.GameKit
{
    public class GK_Player
    {
        public GK_Player(string displayName) { DisplayName = displayName; }

        public string DisplayName { get; }
    }

    public class GK_Score
    {
        public GK_Score(string playerId, GK_Player player, long score, int rank)
        {
            PlayerId = playerId;
            Player = player;
            LongScore = score;
            Rank = rank;
        }

        public string PlayerId { get; }
        public GK_Player Player { get; }
        public long LongScore { get; }
        public int Rank { get; }
    }

    public class GK_ScoreCollection
    {
        /// <summary>Today's scores by rank.</summary>
        public Dictionary<int, GK_Score> TodayScores = new Dictionary<int, GK_Score>();
    }

    public class GK_LeaderboardInfo
    {
        public GK_LeaderboardInfo(string identifier) { Identifier = identifier; }

        public string Identifier { get; }
    }

    public class GK_Leaderboard
    {
        public GK_Leaderboard(string identifier) { Info = new GK_LeaderboardInfo(identifier); }

        public GK_LeaderboardInfo Info { get; }
        public GK_ScoreCollection GlobalCollection = new GK_ScoreCollection();
        public GK_ScoreCollection SocsialCollection = new GK_ScoreCollection();
    }

    public class GK_LeaderboardResult : Result
    {
        public GK_LeaderboardResult(GK_Leaderboard leaderboard) { Leaderboard = leaderboard; }

        public GK_LeaderboardResult(Error error) : base(error) { }

        public GK_Leaderboard Leaderboard { get; }
    }

    public class GameCenterManager : MonoBehaviour
    {
        /// <summary>Raised when a leaderboard's scores have loaded.</summary>
        public static event Action<GK_LeaderboardResult> OnScoresListLoaded;
    }
}

namespace SA.IOSNative.UserNotifications
{
    public class NotificationRequest
    {
    }

    public static class NotificationCenter
    {
        /// <summary>Keeps the request and answers success; a missing request fails.</summary>
        public static void AddNotificationRequest(NotificationRequest request, Action<Result> callback)
        {
            Result result;
            if (request == null)
            {
                result = new Result(new Error("no notification request"));
            }
            else
            {
                SdkHost.NotificationRequests.Add(request);
                result = new Result();
            }
            Debug.Log("[IOSNative] AddNotificationRequest: " + (result.IsSucceeded ? "added" : result.Error.Message));
            callback?.Invoke(result);
        }
    }
}
