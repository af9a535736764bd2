/*
 * Sets up every shop page under it and leaves only the first one visible. It relays item clicks to
 * the purchase area and combines the pages' badge needs. It remembers the last clicked upgrade so
 * a badge refresh can show it again.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Linq;
using System.Collections.Generic;

public class ShopPanelRoot : MonoBehaviour, ICollectionPastille
{
    public PurchaseRoot PurchaseRoot;

    private ShopUpgradeButton m_lastClickedUpgrade;

    private List<ShopPanel> m_panel;
    private Player m_player;

    public void Initialise(Player player)
    {
        m_panel = GetComponentsInChildren<ShopPanel>().ToList();
        for (int i = 0; i < m_panel.Count; ++i)
        {
            ShopPanel panel = m_panel[i];
            panel.Initialise(this, player);
            if (i > 0)
                panel.SetEnable(false);
        }
    }

    public void ClicOnButton(ShopUpgradeButton shopUpgradeButton)
    {
        shopUpgradeButton.Refresh();
        PurchaseRoot.SetUpgradeSelected(shopUpgradeButton);
        m_lastClickedUpgrade = shopUpgradeButton;
    }

    public bool NeedShowPastille(bool hasMagnetor)
    {
        bool needShow = false;
        foreach (ShopPanel panel in m_panel)
        {
            needShow |= panel.NeedShowPastille(hasMagnetor);
        }

        if (m_lastClickedUpgrade != null)
        {
            // Clicking it again refreshes the item and sends it back to PurchaseRoot, so the
            // display matches the new gold and magnetor state.
            ClicOnButton(m_lastClickedUpgrade);
        }

        return needShow;
    }
}
