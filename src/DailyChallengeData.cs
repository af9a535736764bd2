/*
 * Keeps one daily-challenge result per calendar day in ObscuredPrefs, stored as the string
 * key;score;stars.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using CodeStage.AntiCheat.ObscuredTypes;
using CodeStage.AntiCheat.Detectors;

public class DailyChallengeData
{
	public string DateKey;
	public int Score;
	public int StarCount;

	public string GetValue()
	{
		// Merges with the record already stored under this key, keeping the higher score and star
		// count, so saving a weaker run never lowers the record.
		if (ObscuredPrefs.HasKey(DateKey))
		{
			var dataString = ObscuredPrefs.GetString(DateKey);
			var data = DailyChallengeData.Create(dataString);

			StarCount = Mathf.Max(data.StarCount, StarCount);
			Score = Mathf.Max(Score, data.Score);
		}
		
		return DateKey + ";" + Score.ToString() + ";" + StarCount.ToString();
	}

	public static DailyChallengeData LoadDailyChallengeData(DateTime date)
	{
		var key = GetDateKey(date);
		if (ObscuredPrefs.HasKey(key))
		{
			return DailyChallengeData.Create(ObscuredPrefs.GetString(key));
		}
		else
		{
			// With no save for that day, the result is a fresh record with zero score and zero
			// stars.
			var data = new DailyChallengeData();
			data.DateKey = key;
			return data;
		}
	}

    public static string GetDateKey(DateTime date)
    {
        // The key is month.day with no year; for example, March 7 gives 3.7 in every year.
        return date.Month.ToString() + "." + date.Day.ToString();
    }

	private static DailyChallengeData Create(string data)
	{
		var result = new DailyChallengeData();
		var split = data.Split(';');
		result.DateKey = split[0];
		// The score must parse or int.Parse throws, while a bad star field leaves StarCount at 0.
		result.Score = int.Parse(split[1]);
		int.TryParse(split[2], out result.StarCount);

		return result;
	}
}
