/*
 * Shows today's daily-challenge leaderboard as plain text and switches between friends and global
 * scope. Initialise stores a close action, sets the canvas camera and opens on friends.
 * RefreshLeaderboard marks a load as pending and shows a loading text. OnScoresListLoaded, a
 * GameCenterManager result handler, fills the text from the collection that matches the stored
 * scope.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using UnityEngine.SocialPlatforms;
using System.Linq;
using SA.Common.Models;
using SA.IOSNative.GameKit;

public class DailyLeaderboardsPanel : MonoBehaviour
{
    public Text Leaderboard;
    public Button FriendsButton;
    public Button WorldButton;

    Action m_onCloseAction;

    public void Initialise(Player player, Action onCloseAction)
    {
        m_onCloseAction = onCloseAction;
        GetComponent<Canvas>().worldCamera = FindObjectOfType<CameraRoot>().uiCamera;
        ClicFriends();
    }

    internal void LoadUsersAndDisplay()
    {
    }

    IUserProfile FindUser(IUserProfile[] users, string scoreUserId)
    {
        // First throws when no profile has that id.
        return users.First(u => u.id == scoreUserId);
    }

    public void ClicFriends()
    {
        // The active scope's button is disabled, so only the other one can be pressed.
        FriendsButton.interactable = false;
        WorldButton.interactable = true;

        RefreshLeaderboard(UserScope.FriendsOnly);
    }

    public void ClicWorld()
    {
        FriendsButton.interactable = true;
        WorldButton.interactable = false;

        RefreshLeaderboard(UserScope.Global);
    }

    private bool _loading;
    UserScope _currentUserScope;

    void RefreshLeaderboard(UserScope userScope)
    {
        // While a load is pending, new refresh requests are ignored.
        if (_loading)
            return;

        _loading = true;
        // The scope is kept for the result handler, which reads it to choose a collection.
        _currentUserScope = userScope;
        Leaderboard.text = "Loading...";
    }

    void OnScoresListLoaded(GK_LeaderboardResult result)
    {
        // Unsubscribes first, so each registration serves a single result.
        GameCenterManager.OnScoresListLoaded -= OnScoresListLoaded;
        _loading = false;
        if (result.IsSucceeded)
        {
            var leaderboard = result.Leaderboard;
            var info = leaderboard.Info;
            // FriendsOnly reads the social collection; any other scope reads the global one.
            var collection = _currentUserScope == UserScope.FriendsOnly ? leaderboard.SocsialCollection : leaderboard.GlobalCollection;
            var s = "Leaderboard loading: " + info.Identifier + " count = " + collection.TodayScores.Count;
            foreach (var kp in collection.TodayScores)
            {
                var record = kp.Value;
                
                // Players without a profile are shown by their id between markers.
                s += "\n" + record.LongScore + " by " + (record.Player != null ? record.Player.DisplayName : ("**unk_" + record.PlayerId + "**")) +
                     "\nDate : TODO Find date" +
                     "\nRank:" + record.Rank;
            }
            Leaderboard.text = s;
        }
        else
        {
            Debug.LogError("[GC] Can't load leaderboard");

            Leaderboard.text = "Can't load leaderboard : " + result.Error?.ToString() + " / " + result.Error.Message;
        }
    }

    public void Close()
    {
        gameObject.SetActive(false);
        // Hides itself before running the optional close action.
        if (m_onCloseAction != null)
        {
            m_onCloseAction();
        }
    }
}
