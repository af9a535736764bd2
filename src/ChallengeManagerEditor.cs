/*
 * Gives inspector buttons for sorting and renumbering a ChallengeManager's pool while in edit
 * mode. Each bool acts as a one-shot trigger, and Update clears it after running. SetIdToOrder
 * sorts by action name, then by threshold, and sets each Id to its index. This gives the
 * 0-to-Count-1 ids that ChallengeManager's random draw expects.
 */
using System;
using UnityEngine;

[ExecuteInEditMode]
public class ChallengeManagerEditor : MonoBehaviour
{
	public ChallengeManager Challenges;
	public bool SortByName;
	public bool SortByID;
	public bool SetIdToOrder;
	public void Update()
	{
		if(SortByName == true)
		{
			SortByName = false;
			SortByID = false;

			Comparison<ChallengeData> comparison = (c1, c2) =>
			{
				return string.Compare(c1.Definition, c2.Definition);
			};
			Challenges.Challenges.Sort(comparison);
		}
		if (SortByID == true)
		{
			SortByName = false;
			SortByID = false;

			Comparison<ChallengeData> comparison = (c1, c2) =>
			{
				return c1.Id - c2.Id;
			};
			Challenges.Challenges.Sort(comparison);
		}
		if (SetIdToOrder == true)
		{
			SortByName = false;
			SortByID = false;
			SetIdToOrder = false;

			Comparison<ChallengeData> comparison = (c1, c2) =>
			{
				if(c1.Action != c2.Action)
				{
					return string.Compare(c1.Action.ToString(), c2.Action.ToString());
				}
				else
				{
					return c1.Datatreshold - c2.Datatreshold;
				}
				
			};
			Challenges.Challenges.Sort(comparison);
			for(int i = 0; i < Challenges.Challenges.Count; ++i)
			{
				var data = Challenges.Challenges[i];
				data.Id = i;
			}
		}
	}
}
