/*
 * Decides which power-up a pickup should offer and records what collecting one unlocks. A
 * persisted count of finished patterns gates each threshold. The winner is the lowest-level
 * threshold whose upgrade the character lacks and whose level is below that count. Collecting a
 * type guarantees its upgrade is at least level 1 and reports the matching achievement.
 */
using UnityEngine;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;

public class PowerUpManager : MonoBehaviour
{
    private static PowerUpManager m_instance;
    public static PowerUpManager instance
    {
        get
        {
            // Created lazily from a Resources prefab and kept across scene loads.
            if (m_instance == null)
            {
                m_instance = Instantiate(Resources.Load<PowerUpManager>("PUP/PowerUpManager"));
                DontDestroyOnLoad(m_instance.gameObject);
            }

            return m_instance;
        }
    }

    public List<PowerupThreshold> Thresolds;
    private int m_patternFinished = 0;

    public void Awake()
    {

    }

    public void Build()
    {
        // Re-read from prefs on every call, so spawn decisions always see the stored count.
        m_patternFinished = ObscuredPrefs.GetInt("PatternFinished", 0);

        System.Comparison<PowerupThreshold> thresHoldSort = (c1, c2) =>
        {
            // Sorts ascending by level, so GetPowerUpToSpawn meets lower thresholds first.
            return c1.level - c2.level;
        };

        Thresolds.Sort(thresHoldSort);
    }

    public PowerUpType GetPowerUpToSpawn(Player player)
    {
        Build();

        for (int i = 0; i < Thresolds.Count; i++)
        {
            PowerupThreshold threshold = Thresolds[i];
            // Example: thresholds at levels 2 and 5 with 3 patterns finished. If the first upgrade
            // is still at level 0, its type is returned. Otherwise level 5 fails 5 < 3 and None
            // comes back.
            if (player.Charac.GetUpgradeLevel(PlanetTools.PowerUpToUpgrade(threshold.type)) <= 0 && threshold.level < m_patternFinished)
            {
                return Thresolds[i].type;
            }
        }
        return PowerUpType.None;
    }

    public void OnCollectPowerUp(PowerUpType type, Player player)
    {
        for (int i = 0; i < Thresolds.Count; i++)
        {
            PowerupThreshold threshold = Thresolds[i];
            if (type == threshold.type)
            {
                UpgradeButtonType upgrade = PlanetTools.PowerUpToUpgrade(type);
                int level = player.Charac.GetUpgradeLevel(upgrade);
                // Max keeps an upgrade that is already higher from being lowered to 1.
                player.Charac.SetLevel(upgrade, Mathf.Max(level, 1));

                switch (type)
                {
                    case PowerUpType.Magnetor:
                        SocialManager.Instance.ReportAchievement("YOUR_ACHIEVEMENT_ID_MAGNETOR", 100);
                        break;
                    case PowerUpType.Destructor:
                        SocialManager.Instance.ReportAchievement("YOUR_ACHIEVEMENT_ID_DESTRUCTOR", 100);
                        break;
                    case PowerUpType.Meteor:
                        SocialManager.Instance.ReportAchievement("YOUR_ACHIEVEMENT_ID_METEOR", 100);
                        break;
                    case PowerUpType.Propulsor:
                        SocialManager.Instance.ReportAchievement("YOUR_ACHIEVEMENT_ID_PROPULSOR", 100);
                        break;
                    case PowerUpType.esquivator:
                        SocialManager.Instance.ReportAchievement("YOUR_ACHIEVEMENT_ID_ESQUIVATOR", 100);
                        break;
                    default:
                        break;
                }
            }
        }
    }

    public void OnPatternFinished()
    {
        m_patternFinished = ObscuredPrefs.GetInt("PatternFinished", 0) + 1;
        ObscuredPrefs.SetInt("PatternFinished", m_patternFinished);
    }
}

[System.Serializable]
public class PowerupToGO
{
    public PowerUpType Type;
    public BasePowerUP powerUpObj;
}
