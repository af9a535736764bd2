/*
 * Loads daily challenge data for the shifted current date on Initialize and saves it to
 * ObscuredPrefs under the data's own date key.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using System;
using UnityEngine;

[Serializable]
public class DailyChallengeDifficultyRange
{
    public int MinDifficulty;
    public int MaxDifficulty;
}

public class DailyChallengeManager
{
    private Player _player;

    public DailyChallengeData CurrentDailyChallengeData;

    public void Initialize(Player p)
    {
        _player = p;
        Load();
    }

    public void Load()
    {
        CurrentDailyChallengeData = DailyChallengeData.LoadDailyChallengeData(GetUTC7Date());
    }

    public void Save()
    {
        ObscuredPrefs.SetString(CurrentDailyChallengeData.DateKey, CurrentDailyChallengeData.GetValue());
    }

    /// <summary>
    /// Subtracts seven hours from UTC, so at 03:00 UTC the date is still the previous day.
    /// </summary>
    public static DateTime GetUTC7Date()
    {
        return DateTime.UtcNow.AddHours(-7);
    }
}
