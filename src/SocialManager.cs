/*
 * Wraps Unity's Social API for the game. A single persistent instance signs the local user in at
 * startup unless a stored preference blocks it. After sign-in it caches the user's achievements
 * and triggers a cloud restore. Leaderboard and achievement calls only reach the platform while
 * the user is authenticated, and achievement queries answer from the cache that sign-in fills.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using SA.IOSNative.GameKit;
using System;
using System.Text;

public class SocialManager : MonoBehaviour
{
    /// <summary>
    /// Start skips automatic sign-in whenever the int stored under this key is nonzero; the default
    /// 0 lets sign-in run.
    /// </summary>
    public const string AUTO_SOCIAL_LOGIN_DISABLED = "SocialEnable";

    /// <summary>The platform's saved-game slot that holds the cloud-save string.</summary>
    public const string CLOUD_SAVE_NAME = "CloudSave";

    public static SocialManager Instance;

    public bool IsAuthenticated
    {
        get { return Social.localUser.authenticated; }
    }

    private readonly Dictionary<string, IAchievement> _achievements = new Dictionary<string, IAchievement>();

    #region Unity Methods

    /// <summary>
    /// Keeps one instance across scene loads: a later copy destroys its own GameObject at once, so
    /// the first one created stays in Instance.
    /// </summary>
    void Awake()
    {
        if (Instance)
        {
            DestroyImmediate(gameObject);
        }
        else
        {
            Instance = this;
            DontDestroyOnLoad(gameObject);
        }
    }

    private void Start()
    {
        Debug.Log(Social.Active);

        if (PlayerPrefs.GetInt(AUTO_SOCIAL_LOGIN_DISABLED, 0) != 0) { return; }

        Authenticate();
    }

    #endregion

    #region Authentication

    public void Authenticate()
    {
        Debug.Log("TRY AUTENT: " + Social.localUser.userName + " : " + Social.localUser.id);
        Social.localUser.Authenticate(OnAuthentication);
    }

    /// <summary>
    /// Runs as the platform's sign-in callback. On success it reloads achievements asynchronously
    /// and then calls RestoreDataFromCloud, which does not wait for the achievement list. On
    /// failure it only logs the error. PlayerPrefs is saved in both cases.
    /// </summary>
    private void OnAuthentication(bool success, string error)
    {
        string text = "Username: " + Social.localUser.userName +
                      "\nUser ID: " + Social.localUser.id +
                      "\nIsUnderage: " + Social.localUser.underage;
        Debug.Log(text);

        Debug.Log("AUTENT OnAuthentication");

        if (success)
        {
            Debug.Log("AUTENT SUCCES");
            Social.LoadAchievements((achievements) =>
            {
                // Each time the platform returns its list, the cache is replaced rather than
                // merged, keyed by achievement id.
                _achievements.Clear();
                if (achievements.Length > 0)
                    foreach (var achievement in achievements)
                        _achievements.Add(achievement.id, achievement);
            });

            RestoreDataFromCloud();
        }
        else
        {
            Debug.Log(error);
        }

        PlayerPrefs.Save();
    }

    #endregion

    #region Leaderboard

    /// <summary>
    /// Only the default argument -1 opens the platform's leaderboard UI; any other id, or a
    /// signed-out user, does nothing beyond logging.
    /// </summary>
    public void ShowLeaderboard(int leaderboardId = -1)
    {
        Debug.Log("SHOW LEADERBOARD");

        if (Social.localUser.authenticated)
        {
            Debug.Log("AUTENT");
            if (leaderboardId == -1)
            {
                Debug.Log("Show LeaderbordUI");
                Social.ShowLeaderboardUI();
            }
        }
    }

    public void ShowLeaderboard(string id)
    {
        Debug.Log("SHOW LEADERBOARD");
    }
    #endregion

    #region Achievements

    /// <summary>
    /// When the user is not signed in, this starts sign-in instead of showing the UI, so the player
    /// must tap again after sign-in succeeds.
    /// </summary>
    public void ShowAchievements()
    {
        if (Social.localUser.authenticated)
        {
            Social.ShowAchievementsUI();
        }
        else
        {
            Authenticate();
        }
    }


    /// <summary>
    /// Scores are dropped silently when the user is signed out or the id is null or empty, and the
    /// result of the report is ignored.
    /// </summary>
    public void ReportLeaderboard(string leaderboardID, long score)
    {
        if (Social.localUser.authenticated && !string.IsNullOrEmpty(leaderboardID))
        {
            Social.ReportScore(score, leaderboardID, a =>
            {
            });
        }
    }

    public void ReportAchievement(string achievementId, double progress)
    {
        Debug.Log("report Ach: " + achievementId);
        if (Social.localUser.authenticated)
        {
            Social.ReportProgress(achievementId, progress, (a) =>
            {
                Debug.Log("reported Ach: " + achievementId);
            });
        }
    }

    public void ReportIncrementAchievement(string achievementId, int steps)
    {
    }

    /// <summary>
    /// Unknown ids report 100, so callers treat them as finished; this includes every id before the
    /// achievement list has loaded. A cached achievement returns its percentCompleted.
    /// </summary>
    public float GetAchievementProgress(string achievementId)
    {
        IAchievement achievement;
        _achievements.TryGetValue(achievementId, out achievement);

        return (float)(achievement != null ? achievement.percentCompleted : 100);
    }

    /// <summary>
    /// As in GetAchievementProgress, an id missing from the cache counts as completed.
    /// </summary>
    public bool IsAchievementCompleted(string achievementId)
    {
        IAchievement achievement;
        _achievements.TryGetValue(achievementId, out achievement);

        if (achievement == null)
            return true;
        return achievement.completed;
    }
    #endregion

    #region Cloud Save
    /// <summary>
    /// Writes the string over the platform's saved game while the user is signed in; otherwise it is
    /// dropped.
    /// </summary>
    public void SaveDataToCloud(string savedata)
    {
        if (Social.localUser.authenticated)
        {
            GK_SavedGames.Save(CLOUD_SAVE_NAME, Encoding.UTF8.GetBytes(savedata));
        }
    }

    /// <summary>
    /// Asks the platform for the saved game and hands its string to RestoreSaveFromData when it
    /// arrives; a failed load only logs.
    /// </summary>
    public void RestoreDataFromCloud()
    {
        Debug.Log("RestoreDataFromCloud()");
        GK_SavedGames.Load(CLOUD_SAVE_NAME, (result) =>
        {
            if (result.IsSucceeded)
            {
                RestoreSaveFromData(Encoding.UTF8.GetString(result.Data));
            }
            else
            {
                Debug.Log(result.Error.Message);
            }
        });
    }

    /// <summary>
    /// Hands the whole string to SaveManager.MergeSave only when it is non-empty and the user is
    /// still signed in; otherwise the data is ignored.
    /// </summary>
    void RestoreSaveFromData(string saveDataAsString)
    {
        Debug.Log("RestoreSaveFromData() - " + saveDataAsString + ", " + Social.localUser.authenticated);

        if (!string.IsNullOrEmpty(saveDataAsString))
        {
            Debug.Log("restore save: data valide");
            if (Social.localUser.authenticated)
            {
                Debug.Log("restore save: Autent OK");

                string[] saveArray = saveDataAsString.Split('|');

                SaveManager.MergeSave(saveDataAsString);
            }
        }
    }
    #endregion
}
