/*
 * One upgrade slot in the shop, read from and written to the player's character data. The cost
 * list is indexed by level, so entry level+1 is the next upgrade. A next level at or above the
 * locked level (GetLockedUpgradeLevel + 1) is withheld. Refresh, Byable, SetSelected,
 * GetTextButton and Buy each read the level and costs from the character again instead of caching
 * them. Subclasses can override the display and purchase behaviour.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Linq;
using System.Collections.Generic;

public class ShopUpgradeButton : MonoBehaviour, ICollectionPastille, IBuyableShopItem
{
    public UpgradeButtonType Type;
    public GameObject Pastille;

    [Header("Completion")]
    public Image CompletionImage;
    public Text ProgressionText;

    [Header("Visual")]
    public Image Visual;
    public Image Icon;
    public GameObject Lock;
    public Sprite DefaultCadre;
    public Sprite LockedCadre;
    public GameObject SelectedItem;

    protected ShopPanel m_panel;
    protected Player m_player;
    protected Vector2 m_defaultSize;

    protected int m_currentLevel = 0;
    protected int m_maxLevel = 0;

    public void Initialise(ShopPanel shopPanel, Player player)
    {
        m_panel = shopPanel;
        m_player = player;

        if (CompletionImage != null)
        {
            // The full bar size is captured before Refresh shrinks the bar, so later widths scale
            // from the original.
            m_defaultSize = CompletionImage.rectTransform.sizeDelta;
        }

        Refresh();
    }

    public void OnClic()
    {
        OnClic(false);
    }
    public void OnClic(bool forced)
    {
        m_panel.ClicOnButton(this);
        if (!forced)
            FMODUnity.RuntimeManager.PlayOneShot("event:/SD/Shop/SFX_Shop_Item_ClickOn_01");
    }

    public virtual string GetTitle()
    {
        return Type.ToString() + "_title";
    }

    public virtual string GetDescription()
    {
        if (m_currentLevel == 0)
            return Type.ToString() + "_desc";
        else
            return Type.ToString() + "_upgrade";
    }

    public virtual void Refresh()
    {
        m_currentLevel = m_player.Charac.GetUpgradeLevel(Type);
        m_maxLevel = m_player.Charac.GetMaxUpgradeLevel(Type);
        ProgressionText.text = m_currentLevel.ToString() + "/" + m_maxLevel.ToString();

        if (CompletionImage != null)
        {
            CompletionImage.gameObject.SetActive(m_currentLevel > 0);
            // Width is proportional to progress: a default width of 200 at level 3 of 5 gives
            // 200*3/5 = 120.
            CompletionImage.rectTransform.sizeDelta =
                new Vector2(m_defaultSize.x * m_currentLevel / m_maxLevel, m_defaultSize.y);
        }

        if (Lock != null)
        {
            Lock.SetActive(false);
            Visual.sprite = DefaultCadre;

            int level = m_player.Charac.GetUpgradeLevel(Type);
            int lockedLevel = m_player.Charac.GetLockedUpgradeLevel(Type) + 1;
            List<UpgradeInfo> cost = m_player.Charac.GetUpgradesInfo(Type);
            // Example: a character locked level of 2 gives lockedLevel 3. At level 2, the next
            // level 3 reaches it, so the lock shows if a level-3 cost exists.
            if (level + 1 < cost.Count && (level + 1) >= lockedLevel)
            {
                Lock.SetActive(true);
                Visual.sprite = LockedCadre;
            }
            // The achievement check runs only for slots that have a Lock object.
            m_panel.CheckAchievment();
        }
    }


    public virtual bool IsPromotion()
    {
        return false;
    }

    public virtual bool NeedShowPastille(bool hasMagnetor)
    {
        GetComponent<Button>().interactable = hasMagnetor;
        // Buttons are interactable only with the magnetor; the badge shows when the next level is
        // affordable.
        bool needShow = Byable();
        Pastille.SetActive(needShow);
        return needShow;
    }

    public virtual bool Byable()
    {
        int level = m_player.Charac.GetUpgradeLevel(Type);
        List<UpgradeInfo> cost = m_player.Charac.GetUpgradesInfo(Type);
        int lockedLevel = m_player.Charac.GetLockedUpgradeLevel(Type) + 1;
        if (level + 1  < cost.Count)
        {
            // && binds tighter than ||. The purchase is blocked when a level-0 slot has
            // LockLevelZero set, or when the next level equals lockedLevel.
            if (level == 0 && cost[0].LockLevelZero || (level + 1) == lockedLevel)
                return false;
            return m_player.Charac.CurrentGold >= cost[level + 1].Cost;
        }
        return false;
    }

    public string GetProgressText()
    {
        return m_currentLevel.ToString() + "/" + m_maxLevel.ToString();
    }

    public string GetNextProgressText()
    {
        return (m_currentLevel + 1).ToString() + "/" + m_maxLevel.ToString();
    }

    public float GetProgressRatio()
    {
        return (float)m_currentLevel / m_maxLevel;
    }

    public float GetNextProgressRatio()
    {
        // Example: level 2 of max 5 gives "3/5" and 0.6. The float cast avoids integer division.
        return (float)(m_currentLevel + 1) / m_maxLevel;
    }

    public virtual string GetOwnedText()
    {
        return "MAX";
    }

    public virtual string GetTextButton()
    {
        int level = m_player.Charac.GetUpgradeLevel(Type);
        int lockedLevel = m_player.Charac.GetLockedUpgradeLevel(Type) + 1;
        List<UpgradeInfo> cost = m_player.Charac.GetUpgradesInfo(Type);
        if (level + 1 < cost.Count)
        {
            // Shows the next cost when it is unlocked, "LOCKED" when it is withheld, and
            // GetOwnedText once no next level exists.
            if (level + 1 < lockedLevel)
                return PlanetTools.GetReadableInt(cost[level + 1].Cost);
            else
                return "LOCKED";
        }
        else
            return GetOwnedText();
    }

    public virtual void Buy(Action Callback, Action CallbackFail)
    {
        int level = m_player.Charac.GetUpgradeLevel(Type);
        List<UpgradeInfo> cost = m_player.Charac.GetUpgradesInfo(Type);
        int lockedLevel = m_player.Charac.GetLockedUpgradeLevel(Type) + 1;
        // Gold is checked against the next level's cost, then deducted by calling AddGold with the
        // negative cost.
        if (level + 1 < lockedLevel && m_player.Charac.CurrentGold >= cost[level + 1].Cost)
        {
            m_player.Charac.AddGold(-cost[level + 1].Cost);
            m_player.Charac.SetLevel(Type, level + 1);
            Callback();
        }
        else
        {
            CallbackFail();
            FMODUnity.RuntimeManager.PlayOneShot("event:/SD/Shop/SFX_Shop_Item_NoMoney_01");
        } 
        // Runs on both success and failure, refreshing the frame sprite for the new level and
        // gold.
        SetSelected(true);
    }

    public bool IsMaxLevel()
    {
        // A slot that was never initialised doesn't count as maxed, which blocks the page
        // achievement.
        if (m_player == null)
            return false;

        int level = m_player.Charac.GetUpgradeLevel(Type);
        var upgradesPowerUp = m_player.Charac.GetUpgradesInfo(Type);
        // The slot is maxed once no next entry exists: 6 costs at level 5 gives 6 < 6, which is
        // false.
        if (level + 1 < upgradesPowerUp.Count)
            return false;
        return true;
    }

    public void SetSelected(bool b)
    {
        bool needLock = false;
        int level = m_player.Charac.GetUpgradeLevel(Type);
        List<UpgradeInfo> cost = m_player.Charac.GetUpgradesInfo(Type);
        int lockedLevel = m_player.Charac.GetLockedUpgradeLevel(Type) + 1;
        if (level + 1 < cost.Count)
        {
            // The frame is also locked when the next level is unaffordable. At max level, the
            // default frame is used.
            needLock = (level == 0 && cost[0].LockLevelZero || (level + 1) == lockedLevel || m_player.Charac.CurrentGold < cost[level + 1].Cost);
        }
        Visual.sprite = needLock ? LockedCadre : DefaultCadre;

        SelectedItem.SetActive(b);
    }
}
