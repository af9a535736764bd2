/*
 * Handles one shop page. It gathers its child shop items, forwards selections to the panel root
 * and keeps one item highlighted. It answers the tab layer's queries for badges, the first
 * affordable item and a product's index. The indices from GetFirstByable and GetProduct point into
 * the same item list that ForceClicOnId uses. Once every upgrade on the page is maxed, it reports
 * that page's achievement.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Linq;
using System.Collections.Generic;

public class ShopPanel : MonoBehaviour, ICollectionPastille
{
    public ShopPageType PageType;

    [HideInInspector]
    public CanvasGroup Group;

    private ShopPanelRoot m_panelRoot;
    private List<IBuyableShopItem> m_buttons;

    public void Initialise(ShopPanelRoot shopPanelRoot, Player player)
    {
        Group = GetComponent<CanvasGroup>();
        m_panelRoot = shopPanelRoot;
        // Other IBuyableShopItem children are listed too, but only ShopUpgradeButton items are
        // initialised here.
        m_buttons = GetComponentsInChildren<IBuyableShopItem>().ToList();
        foreach (IBuyableShopItem item in m_buttons)
        {
            ShopUpgradeButton upgrade = item as ShopUpgradeButton;
            if (upgrade != null)
                upgrade.Initialise(this, player);
        }
    }

    public void ClicOnButton(ShopUpgradeButton shopUpgradeButton)
    {
        m_panelRoot.ClicOnButton(shopUpgradeButton);

        // Items without a Visual leave the highlight unchanged, though the root has already been
        // notified.
        if (shopUpgradeButton.Visual == null)
            return;

        foreach (ShopUpgradeButton otherButton in m_buttons)
        {
            otherButton.SetSelected(false);
        }

        shopUpgradeButton.SetSelected(true);
    }

    public bool NeedShowPastille(bool hasMagnetor)
    {
        bool needShow = false;
        foreach (ShopUpgradeButton button in m_buttons)
        {
            // The item's NeedShowPastille runs first, so each item updates its own badge, but
            // ShopUpgradeButtonReal items never raise the page's badge.
            needShow |= button.NeedShowPastille(hasMagnetor) && (!(button is ShopUpgradeButtonReal));
        }
        return needShow;
    }

    public void ForceClicOnId(int i)
    {
        m_buttons[i].OnClic(true);
    }

    public int GetFirstByable()
    {
        for (int i = 0; i < m_buttons.Count; ++i)
        {
            if (m_buttons[i].Byable())
                return i;
        }
        // Returns 0, not -1, when no item is affordable.
        return 0;
    }

    public int GetProduct(string product)
    {
        for (int i = 0; i < m_buttons.Count; ++i)
        {
            ShopUpgradeButtonReal upgrade = m_buttons[i] as ShopUpgradeButtonReal;
            if (upgrade != null)
            {
                if (upgrade.ItemPackage == product)
                    return i;
            }
        }
        return -1;
    }

    public virtual void SetEnable(bool b)
    {
        Group.alpha = b ? 1 : 0;
        Group.blocksRaycasts = b;
        Group.interactable = b;
        return;
    }

    public void CheckAchievment()
    {
        foreach (ShopUpgradeButton button in m_buttons)
        {
            // Any item below its max level ends the check, so the achievement is reported only
            // when all items are maxed.
            if (!button.IsMaxLevel())
                return;
        }

        switch (PageType)
        {
            case ShopPageType.ATELIER:
                SocialManager.Instance.ReportAchievement("ACHIEVEMENT_ID_HANGAR", 100);
                break;

            case ShopPageType.POWERUP:
                SocialManager.Instance.ReportAchievement("ACHIEVEMENT_ID_POWER_UP", 100);
                break;

            case ShopPageType.MYSTERYBOX:
                SocialManager.Instance.ReportAchievement("ACHIEVEMENT_ID_MYSTERY_BOX", 100);
                break;

            case ShopPageType.SKIN:
                SocialManager.Instance.ReportAchievement("ACHIEVEMENT_ID_SKIN", 100);
                break;

            case ShopPageType.EXPRESSION:
                SocialManager.Instance.ReportAchievement("ACHIEVEMENT_ID_REACTION", 100);
                break;

            default:
                break;
        }
    }
}
