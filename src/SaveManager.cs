/*
 * Wraps ObscuredPrefs writes so that each Set call also pushes a full snapshot to the cloud, and
 * merges such a snapshot back into local prefs. SaveToCloud serialises fixed key lists into
 * sections separated by '|', each a type tag followed by [key:value] entries. MergeSave splits
 * that text apart and merges each entry by its type, keeping the higher number, true over false,
 * and the later date. The rating flag lives in plain PlayerPrefs and is not part of the snapshot.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public class SaveManager : MonoBehaviour
{
    static Player m_player;

    public static void SetInt(string key, int value)
    {
        ObscuredPrefs.SetInt(key, value);
        SaveToCloud();
    }
    public static void SetString(string key, string value)
    {
        ObscuredPrefs.SetString(key, value);
        SaveToCloud();
    }

    public static void SetFloat(string key, float value)
    {
        ObscuredPrefs.SetFloat(key, value);
        SaveToCloud();
    }

    public static void SetBool(string skinName, bool b)
    {
        ObscuredPrefs.SetBool(skinName, b);
        SaveToCloud();
    }

    public static bool HasRated()
    {
        return PlayerPrefs.GetInt("Rated", 0) > 0;
    }

    public static void SetRate()
    {
        PlayerPrefs.SetInt("Rated", 1);
    }

    public static void SaveToCloud()
    {
        // Found lazily because the methods are static. The skin and eye lists below are read from
        // it, so a Player must exist in the scene.
        if (m_player == null)
        {
            m_player = FindObjectOfType<Player>();
        }

        StringBuilder saveData = new StringBuilder();

        List<string> intToSave = new List<string>();
        intToSave.Add("Shield");
        intToSave.Add("FuelBonus");
        intToSave.Add("Cash");
        intToSave.Add("Drink");
        intToSave.Add("Revive");
        intToSave.Add("Gold");
        intToSave.Add("Punch");
        intToSave.Add("ReactorLevel");
        intToSave.Add("ReactorAmpliLevel");
        intToSave.Add("BottleLevel");
        intToSave.Add("TankerLevel");
        intToSave.Add("StartFuelLevel");
        intToSave.Add("AmpliFuelLevel");
        intToSave.Add("StartJump");
        intToSave.Add("PunchingLevel");
        intToSave.Add("CashMachineLevel");
        intToSave.Add("ReviveLevel");
        intToSave.Add("DrinkLevel");
        intToSave.Add("ShieldLevel");
        intToSave.Add("BonusFuelLevel");
        intToSave.Add("MAGNETOR");
        intToSave.Add("DESTRUCTOR");
        intToSave.Add("PROPULSOR");
        intToSave.Add("METEOR");
        intToSave.Add("ESQUIVATOR");

        // The text looks like
        // INT[Shield:2][Cash:150]|INT[BotCount:3]|STRING|DATE[lootDaily:...]|FLOAT[BestRun:...]|BOOL[...].
        saveData.Append("INT");
        foreach (string i in intToSave)
        {
            saveData.Append("[" + i + ":" + ObscuredPrefs.GetInt(i, 0) + "]");
        }
        // A second INT section, which MergeSave handles like the first because it matches on the
        // tag.
        saveData.Append("|INT");
        List<string> stringInt = new List<string>();
        stringInt.Add("BotCount");
        stringInt.Add("StoryProgression");
        stringInt.Add("ChallengeStar");
        stringInt.Add("BestWave");

        foreach (string i in stringInt)
        {
            saveData.Append("[" + i + ":" + ObscuredPrefs.GetInt(i, 0) + "]");
        }

        saveData.Append("|STRING");
        // This list is empty, so the STRING section is written with no entries.
        List<string> stringToSave = new List<string>();
        foreach (string i in stringToSave)
        {
            saveData.Append("[" + i + ":" + ObscuredPrefs.GetString(i, string.Empty) + "]");
        }
        saveData.Append("|DATE");
        List<string> dateToSave = new List<string>();
        dateToSave.Add("lootDaily");
        foreach (string i in dateToSave)
        {
            saveData.Append("[" + i + ":" + ObscuredPrefs.GetString(i, string.Empty) + "]");
        }
        saveData.Append("|FLOAT");
        List<string> floatToSave = new List<string>();
        floatToSave.Add("BestRun");
        foreach (string i in floatToSave)
        {
            saveData.Append("[" + i + ":" + ObscuredPrefs.GetFloat(i, 0) + "]");
        }
        saveData.Append("|BOOL");
        List<string> skinList = new List<string>();
        // Skins Purchaser recognises are left out of the snapshot; UnlockSkin writes those
        // straight to ObscuredPrefs.
        foreach (string s in m_player.SkinName)
        {
            if(Purchaser.instance == null || !Purchaser.instance.IsSkin(s))
            {
                skinList.Add(s);
            }
        }
        for (int i = 0; i < m_player.Eyes.Eyes.Count; ++i)
        {
            // Eye keys are numbered by list index, for example Eyes_000 and Eyes_001.
            skinList.Add("Eyes_" + string.Format("{0:D3}", i));
        }
        foreach (string i in skinList)
        {
            // bool.ToString gives True or False, which MergeBool compares case-insensitively.
            saveData.Append("[" + i + ":" + ObscuredPrefs.GetBool(i, false) + "]");
        }
        Debug.Log(saveData);
        SocialManager.Instance.SaveDataToCloud(saveData.ToString());
    }


    public static void MergeSave(string originalDescription)
    {
        Debug.Log(originalDescription);
        string[] dataSeparator = originalDescription.Split('|');

        foreach (string separator in dataSeparator)
        {
            // Splitting on brackets leaves the type tag at index 0 and empty strings between
            // adjacent entries, which the loop skips. INT[a:1][b:2] gives INT, a:1, empty, b:2,
            // empty.
            string[] typeSeparator = separator.Split('[', ']');

            for (int i = 1; i < typeSeparator.Length; ++i)
            {
                string actuelEntry = typeSeparator[i];

                if (string.IsNullOrEmpty(actuelEntry))
                {
                    continue;
                }

                string[] param = actuelEntry.Split(':');
                // Entries without a colon are skipped, as is the exact entry CurentChallenge: with
                // an empty value.
                if (param.Length < 2 || string.Equals("CurentChallenge:", actuelEntry))
                {
                    continue;
                }
                string key = param[0];
                string value = param[1];
                if (param.Length >= 2)
                {
                    // Values that contain colons, such as date-times, are rejoined from the
                    // remaining parts.
                    for (int j = 2; j < param.Length; ++j)
                    {
                        value += ":" + param[j];
                    }
                }
                Debug.Log(typeSeparator[0] + " " + key);
                // Entries under an unknown tag are ignored.
                switch (typeSeparator[0])
                {

                    case "INT":
                        {
                            MergeInt(key, value);
                        }

                        break;

                    case "STRING":
                        {
                            MergeString(key, value);
                            break;
                        }
                    case "FLOAT":
                        {
                            MergeFloat(key, value);
                            break;
                        }
                    case "BOOL":
                        {
                            MergeBool(key, value);
                            break;
                        }
                    case "DATE":
                        {
                            MergeDate(key, value);
                            break;
                        }

                }
            }
        }
    }

    private static void MergeInt(string key, string value)
    {
        int valueAsInt = 0;
        // A value that fails to parse becomes 0, so any non-negative local value wins the Max.
        int.TryParse(value, out valueAsInt);
        ObscuredPrefs.SetInt(key, Mathf.Max(valueAsInt, ObscuredPrefs.GetInt(key,0)));
    }

    private static void MergeFloat(string key, string value)
    {
        float v = 0;
        float.TryParse(value, out v);
        ObscuredPrefs.SetFloat(key, Mathf.Max(v, ObscuredPrefs.GetFloat(key,0)));
    }

    static void MergeBool(string key, string value)
    {
        // Through a merge, a flag can only go from false to true.
        bool v = string.Equals(value, "true", System.StringComparison.OrdinalIgnoreCase);
        ObscuredPrefs.SetBool(key, v || ObscuredPrefs.GetBool(key,false));
    }

    static void MergeString(string key, string value)
    {
        // Strings are overwritten outright, with no comparison.
        ObscuredPrefs.SetString(key, value);
    }

    static void MergeDate(string key, string value)
    {
        // A missing local date defaults to DateTime.MinValue as text, so any later incoming date
        // replaces it.
        string oldDate = ObscuredPrefs.GetString(key, System.DateTime.MinValue.ToString());

        if(!string.IsNullOrEmpty(value) && !string.IsNullOrEmpty(oldDate))
        {
            System.DateTime oldDateTime = System.DateTime.Parse(oldDate);
            // DateTime.Parse throws on text it cannot read. The incoming date replaces the local
            // one only if it is strictly later.
            System.DateTime incomingDateTime = System.DateTime.Parse(value);

            if(incomingDateTime > oldDateTime)
            {
                ObscuredPrefs.SetString(key, value);
            }
        }
    }
}
