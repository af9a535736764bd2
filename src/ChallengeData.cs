/*
 * Serializable definition of one challenge, with default values of level 8 and 100 gold.
 */
using UnityEngine;

[System.Serializable]
public class ChallengeData
{
	public string Definition;

	public ChallengeAction Action;

	public int Id;

	public int LevelConstraint = 8;

	public int RewardGold = 100;

    public int StarReward;

    public int Datatreshold = 0;
	
}
