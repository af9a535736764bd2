/*
 * Grants resources on click: ten more challenge stars, a million gold to the object tagged Player,
 * and a daily challenge entry for today and each of the nine days before.
 */
using UnityEngine;
using UnityEngine.UI;
using CodeStage.AntiCheat.ObscuredTypes;

public class GiveGoldButton : MonoBehaviour
{
    void Start()
    {
        // The object is removed on its first frame.
        Destroy(gameObject);
    }

    public void OnClic()
    {
        SaveManager.SetInt("ChallengeStar", ObscuredPrefs.GetInt("ChallengeStar") + 10);

        GameObject.FindGameObjectWithTag("Player").GetComponent<Player>().Charac.AddGold(1000000);

        for (int i = 0; i < 10; i++)
        {
            var date = System.DateTime.Today.AddDays(-i);
            string key = DailyChallengeData.GetDateKey(date);
            ObscuredPrefs.SetString(key, key + ";" + (10000).ToString() + ";" + (3).ToString());
        }
    }
}
