/*
 * Keeps three active challenges, counts progress on them from gameplay events, and stores that
 * progress with the earned star total. The ChallengeData list is the full pool. BuildDatas indexes
 * it by action, and Initialise restores the active challenges from a saved string, drawing new
 * ones to fill empty slots. Gameplay hooks go through OnActionPerformed, which feeds the count to
 * every challenge id with that action. m_IdToOrder turns an id into its slot, so only active
 * challenges take the data. Collecting or rejecting a slot draws a replacement into the same slot
 * and saves.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.Analytics;

[CreateAssetMenu(fileName = "ChallengeManager", menuName = "ScriptableObjects/ChallengeManager", order = 2)]
public class ChallengeManager : ScriptableObject
{
	public List<ChallengeData> Challenges;
	public const int CHALLENGE_COUNT = 3;

	[HideInInspector]
	[NonSerialized]
	public int StarCount = 0;

	private List<Challenge> m_activeChallenges;

	/// <summary>
	/// Maps a challenge Id to its index in m_activeChallenges.
	/// </summary>
	private Dictionary<int, int> m_IdToOrder;
	private Dictionary<ChallengeAction, List<int>> m_actionToID;

	public void Initialise()
	{
		BuildDatas();
		m_IdToOrder = new Dictionary<int, int>();
		m_activeChallenges = new List<Challenge>();

		StarCount = ObscuredPrefs.GetInt("ChallengeStar", 0);

		string currentChallengeString = ObscuredPrefs.GetString("CurentChallenge", "[]");
		// The saved form is "[id,count];" per challenge. "[5,12]" splits into "", "5", "12", "",
		// so index 1 is the id and index 2 is the count. The default "[]" gives an empty id that
		// fails to parse and is skipped.
		string[] ChallengesStrings = currentChallengeString.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);

		for (int i = 0; i < ChallengesStrings.Length; ++i)
		{
			string challenge = ChallengesStrings[i];
			string[] challengeData = challenge.Split(new char[] { '[', ']', ',' });

			int challengeId = 0;
			if (int.TryParse(challengeData[1], out challengeId))
			{
				int dataCount = 0;
				int.TryParse(challengeData[2], out dataCount);

				Challenge challengeTemp = GetChallenge(challengeId);
				if (challengeTemp == null)
				{
					continue;
				}
				challengeTemp.curentDataCount = dataCount;
				// Marks the restored count as this run's start, which the cards show with
				// initialValue.
				challengeTemp.OnStartRun();

				m_activeChallenges.Add(challengeTemp);

				m_IdToOrder.Add(challengeTemp.Data.Id, i);
			}
		}

		for (int i = m_activeChallenges.Count; i < CHALLENGE_COUNT; ++i)
		{
			InsertNewChallenge(i);
		}
	}

	private void BuildDatas()
	{
		m_actionToID = new Dictionary<ChallengeAction, List<int>>();
		foreach(var challenge in Challenges)
		{
			if(m_actionToID.ContainsKey(challenge.Action) == false)
			{
				m_actionToID.Add(challenge.Action, new List<int>());

			}
			
			m_actionToID[challenge.Action].Add(challenge.Id);
		}
	}

	private void InsertNewChallenge(int index)
	{
		int chosenId = -1;
		bool success = false;
		int bestWave = ObscuredPrefs.GetInt("BestWave");

		while (chosenId < 0 || success == false)
		{
			success = true;

			// Picks a slot index in the pool and looks it up as an Id, so this assumes ids run
			// from 0 to Count - 1, which the editor's SetIdToOrder produces. A draw is retried if
			// no challenge has that id, best wave is below its LevelConstraint, or an active
			// challenge shares its action.
			chosenId = (int)(UnityEngine.Random.value * Challenges.Count);
			Challenge challenge = GetChallenge(chosenId);
			if(challenge == null)
			{
				success = false;
				continue;
			}

			if (bestWave < challenge.Data.LevelConstraint)
			{
				success = false;
			}

			//can t have twice the same challenge
			foreach (var c in m_activeChallenges)
			{
				if (challenge.Data.Action == c.Data.Action)
				{
					success = false;
				}
			}
		}

		AddChallenge(chosenId, index);
	}

	public int GetLevel(out int localStarCount)
	{
		return GetLevel(out localStarCount, StarCount);
	}

	/// <summary>
	/// Spends stars level by level and returns the first level it cannot afford, leaving the
	/// remainder in localStarCount. For example, 8 stars pay 3 for level 1 and 3 for level 2, which
	/// gives level 3 with 2 left over.
	/// </summary>
	public int GetLevel(out int localStarCount, int ownStars)
	{
		localStarCount = ownStars;
		int level = 1;
		while (localStarCount >= GetStarForLevel(level))
		{
			localStarCount -= GetStarForLevel(level);
			level++;
			if (level > 100)
			{
				level = 1;
			}
		}
		return level;
	}

	public int GetLevel(int stars)
	{
		int level = 1;
		while (stars >= GetStarForLevel(level))
		{
			stars -= GetStarForLevel(level);
			level++;
			if (level > 100)
			{
				level = 1;
			}
		}
		return level;
	}

	public int GetStarForLevel(int level)
	{		
		// Levels 1 to 40 cost 3 more per 5 levels, from 3 stars at level 1 to 10 at level 40. From
		// level 41 the cost is (level - 1) / 10 + 7, which is 11 at level 41.
		if(level < 41)
		{
			return ((level - 1) / 5) + 3;
		}
		else
		{
			return ((level - 1) / 10) + 7;
		}
	}

	private void AddChallenge(int challengeId, int index)
	{
		// Inserting shifts the later slots, so the whole Id-to-slot map is rebuilt rather than
		// patched.
		m_activeChallenges.Insert(index, GetChallenge(challengeId));

		SaveChallenges();

		//rebuild id to order dictionnary
		m_IdToOrder.Clear();
		for (int i = 0; i < m_activeChallenges.Count; ++i)
		{
			Challenge curentChallenge = m_activeChallenges[i];
			m_IdToOrder.Add(curentChallenge.Data.Id, i);
		}
	}

	public Challenge GetChallengeAt(int i)
	{
		return m_activeChallenges[i];
	}

	private void SaveChallenges()
	{
		StringBuilder sb = new StringBuilder();
		//build string
		foreach (var challenge in m_activeChallenges)
		{
			sb.Append('[');
			sb.Append(challenge.Data.Id.ToString() + "," + challenge.curentDataCount.ToString());
			sb.Append(']');
			sb.Append(';');
		}

		SaveManager.SetString("CurentChallenge", sb.ToString());
		SaveManager.SetInt("ChallengeStar", StarCount);
	}

	public Challenge GetChallenge(int id)
	{
		foreach (var challenge in Challenges)
		{
			if (challenge.Id == id)
			{
				// Each call wraps the data in a new Challenge, so progress lives only in the
				// instances kept in m_activeChallenges.
				return new Challenge(challenge);
			}
		}

		Debug.Log("can t find challenge: " + id);

		return null;
	}

	public Challenge GetActiveChallenge(int id)
	{
		if (m_IdToOrder.ContainsKey(id))
		{
			return m_activeChallenges[m_IdToOrder[id]];
		}

		return null;
	}

	private void OnActionPerformed(ChallengeAction action, int count)
	{
		// Progress is ignored in the daily challenge mode and until StoryProgression passes 2.
		if(LocalSaveData.instance.GameMode == LevelState.DailyChallenge)
		{
			return;
		}
		int progression = ObscuredPrefs.GetInt("StoryProgression", 0);
		if (progression > 2)
		{
			foreach (var id in m_actionToID[action])
			{
				AddDataToChallenge(id, count);
			}
		}
	}

	private void AddDataToChallenge(int id, int count)
	{
		Challenge challenge = GetActiveChallenge(id);
		if (challenge != null)
		{
			// Only ids currently active resolve here; other ids sharing the action get nothing.
			challenge.AddData(count);
			SaveChallenges();
		}
	}

	private void OnActionCleared(ChallengeAction action)
	{
		// Resets progress for every active challenge of this action to zero, under the same story
		// gate.
		int progression = ObscuredPrefs.GetInt("StoryProgression", 0);
		if (progression > 2)
		{
			foreach (int id in m_actionToID[action])
			{
				ClearDataToChallenge(id);
			}
		}
	}

	private void ClearDataToChallenge(int id)
	{
		Challenge challenge = GetActiveChallenge(id);
		if (challenge != null)
		{
			challenge.SetData(0);
		}
	}

	public bool HasCompleteChallenge()
	{
		foreach (Challenge challenge in this.m_activeChallenges)
		{
			if (challenge.curentDataCount >= challenge.Data.Datatreshold)
			{
				return true;
			}
		}
		return false;
	}

	public void CollectChallengeAt(int i)
	{
		Challenge challenge = m_activeChallenges[i];
		int id = challenge.Data.Id;
		// The stars are added before the replacement is drawn, and SaveChallenges stores them
		// together with the new list.
		StarCount += challenge.Data.StarReward;
		m_IdToOrder.Remove(challenge.Data.Id);
		
		m_activeChallenges.RemoveAt(i);
		InsertNewChallenge(i);
		SaveChallenges();
		string eventName = "CollectChallenge";

		Dictionary<string, object> analyticsParams = new Dictionary<string, object>();
		analyticsParams.Add("BotCount", ObscuredPrefs.GetInt("BotCount", 0).ToString());
		analyticsParams.Add("ChallengeID", id);
		analyticsParams.Add("level", ObscuredPrefs.GetInt("BestWave", 0));
		Analytics.CustomEvent(eventName, analyticsParams);
	}

	public void RejectChallenge(int i)
	{
		Challenge challenge = m_activeChallenges[i];
		m_IdToOrder.Remove(challenge.Data.Id);

		m_activeChallenges.RemoveAt(i);
		InsertNewChallenge(i);
		SaveChallenges();
	}

	#region action
	public void OnMineDestroy()
	{
		OnActionPerformed(ChallengeAction.ECLATOR_MINE_DESTROY, 1);
	}

	public void OnBotKilled()
	{
		OnActionPerformed(ChallengeAction.BOT_KILL, 1);
	}

	public void OnMagnetorCollected()
	{
		OnActionPerformed(ChallengeAction.MAGNETOR_COLLECTED, 1);
	}

	public void OnPlanetDestroyed()
	{
		OnActionPerformed(ChallengeAction.PLANETE_DESTROYED, 1);
	}

	public void OnCoinCollected(int coin)
	{
		OnActionPerformed(ChallengeAction.COIN_COLLECTED, coin);
	}

	public void OnAsteroidDestroy()
	{
		OnActionPerformed(ChallengeAction.ASTEROID_DESTROYED, 1);
	}

	public void OnPerfect()
	{
		OnActionPerformed(ChallengeAction.PERFECT, 1);
	}

	public void OnPerfectStart()
	{
		OnActionPerformed(ChallengeAction.PERFECT_START, 1);
	}

	public void OnTakeOff()
	{
		OnActionPerformed(ChallengeAction.INITIAL_START, 1);
	}

	public void OnOpenLootBox()
	{
		OnActionPerformed(ChallengeAction.LOOTBOX, 1);
	}

	public void OnShieldConsume()
	{
		OnActionPerformed(ChallengeAction.SHIELD_BROKEN, 1);
	}

	public void OnReactorConsume()
	{
		OnActionPerformed(ChallengeAction.REACTOR_USED, 1);
	}

	public void OnLand()
	{
		OnActionPerformed(ChallengeAction.LANDING, 1);
	}

	public void OnBumperUsed()
	{
		OnActionPerformed(ChallengeAction.BUMPER, 1);
	}

	public void OnPowerupCollected()
	{
		OnActionPerformed(ChallengeAction.POWERUP_COLLECTED, 1);
		// Feeds both the lifetime counter and a per-run counter, which OnJumpStart resets.
		OnActionPerformed(ChallengeAction.ONE_RUN_POWERUP_COLLECTED, 1);
	}

	public void OnJumpStart()
	{
		OnActionCleared(ChallengeAction.ONE_RUN_POWERUP_COLLECTED);
	}

	public void OnFuelCollect()
	{
		OnActionPerformed(ChallengeAction.FUEL_COLLECTED, 1);
	}

	public void CheatChallenge()
	{
		foreach (var challenge in m_activeChallenges)
		{
			// Reports each active challenge's full threshold through the normal path, so the mode
			// and story gates still apply.
			OnActionPerformed(challenge.Data.Action, challenge.Data.Datatreshold);
		}
	}
	

	#endregion
}
