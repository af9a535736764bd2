/*
 * Holds the state of one run: gold earned, lootbox count, run time, whether a continue is still
 * allowed, and a streak tracker for coins collected in order within a pattern. Listeners subscribe
 * to the gold, perfect and lootbox actions. OnLand resets the streak, and OnContinue spends the
 * single continue and clears gold and lootboxes. OnStopRun reports the accumulated run time to the
 * ad manager.
 */
using UnityEngine;

public class RunInformation
{
    public bool CanContinue = true;

    private float m_gold;
    public System.Action OnGoldChange;
    public System.Action OnPerfect;
    public System.Action OnCollectLootbox;

    public string DeathrReason;

    private int m_previouseCoinId;
    private int m_patternID;
    private int m_lootboxCount = 0;
    private float m_runTime;
    public int GetRunGold()
    {
        // Gold accumulates as a float and is truncated here, so 12.9 reads as 12.
        return (int)m_gold;
    }

    public void ModifyGold(float variation, bool isPerfect = false)
    {
        m_gold += variation;

        if (OnGoldChange != null)
            OnGoldChange();
    }


    public void AttractGold(Coin coin, int coinID = -1, int patternID = -1, bool isEndOfPattern = false)
    {
        if (patternID == -1)
        {
            return;
        }

        // A streak continues only within the same pattern or after a reset, and each coin must
        // have an id one above the last. After OnLand the last id is -1, so the first coin must be
        // id 0. Skipping a coin resets the tracker to -1. Reaching the end of the pattern with the
        // chain unbroken marks the coin perfect and raises OnPerfect.
        if (m_patternID == patternID || m_patternID == -1)
        {
            if (coinID == m_previouseCoinId + 1)
            {
                m_previouseCoinId = coinID;

                if (isEndOfPattern)
                {
                    coin.IsPerfect = true;
                    if (OnPerfect != null)
                    {
                        OnPerfect();
                    }
                }
            }
            else
            {
                m_previouseCoinId = -1;
            }
        }
        else
        {
            m_previouseCoinId = -1;
        }
        m_patternID = patternID;
    }

    public void OnLand()
    {
        m_previouseCoinId = -1;
        m_patternID = -1;
    }

    public int HasLootbox()
    {
        return m_lootboxCount;
    }

    public void CollectLootbox()
    {
        // The count is set to 1 rather than incremented as in AddLootBox. OnCollectLootbox must
        // already have a subscriber.
        m_lootboxCount = 1;
        OnCollectLootbox();
        LootboxManager.instance.OnCollectLootbox();
    }

    public void AddLootBox()
    {
        m_lootboxCount++;
    }

    public void OnContinue()
    {
        CanContinue = false;
        m_lootboxCount = 0;
        m_gold = 0;
    }

    public string GetKillReason(KillReason killReason)
    {
        string reason = string.Empty;
        // Random.value times 4 picks variant 0 to 3, formatted as three digits, for example
        // GO_LASER_002. A kill reason outside these cases looks up an empty key.
        int act = (int)(Random.value * 4);

        switch (killReason)
        {
            case KillReason.ASTEROID:
                reason = "GO_ASTEROID_" + string.Format("{0:D3}", act);
                break;
            case KillReason.BIGMOB:
                reason = "GO_BIGMOB_" + string.Format("{0:D3}", act);
                break;
            case KillReason.LASER:
                reason = "GO_LASER_" + string.Format("{0:D3}", act);
                break;
            case KillReason.MOB:
                reason = "GO_MOB_" + string.Format("{0:D3}", act);
                break;
            case KillReason.MOBMOVE:
                reason = "GO_MOBMOVE_" + string.Format("{0:D3}", act);
                break;
            case KillReason.SPACE:
                reason = "GO_SPACE_" + string.Format("{0:D3}", act);
                break;
        }
        return TranslationBase.Instance.GetTranslationFor(reason);
    }

    public static string GetDailyFinished()
    {
        return TranslationBase.Instance.GetTranslationFor("GO_DAILY_OVER");
    }

    public void OnStartRun()
    {
        m_runTime = 0;
    }

    public void OnStopRun()
    {
        Debug.Log("Run time: " + m_runTime);

        // The ad manager is told about the run only when one exists.
        if (AdManager.Instance != null) {
            AdManager.Instance.OnRunFinished(m_runTime);
        }
    }

    public void AdvanceLocalPlayTime(float dt)
    {
        m_runTime += dt;
    }
}
