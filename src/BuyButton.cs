/*
 * The shop's buy button for the selected upgrade. It shows the text the upgrade gives (price,
 * LOCKED, MAX or owned). A click buys through the upgrade; on success the pop-up shows the level
 * gained, the selection is refreshed and OnBuySomething tells the start screen.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class BuyButton : MonoBehaviour
{
    public Text Label;
    public ItemConsumeUI ConsumeUI;

    public Action OnBuySomething;

    private Player m_player;
    private ShopUpgradeButton m_upgrade;

    public void Initialise(Player player)
    {
        m_player = player;
    }

    public void SetUpgrade(ShopUpgradeButton upgrade)
    {
        m_upgrade = upgrade;
        Label.text = upgrade.GetTextButton();
    }

    public void OnClic()
    {
        ShopUpgradeButton upgrade = m_upgrade;
        // On failure the upgrade itself plays the no-money sound and marks its cell.
        upgrade.Buy(() => OnBuyDone(upgrade), () => { });
    }

    private void OnBuyDone(ShopUpgradeButton upgrade)
    {
        // Shown before the refresh: the pop-up reads the old level and animates to the next one.
        ConsumeUI.ConsumeItem(upgrade);
        // Selecting it again refreshes the cell, the purchase panel and this button's text.
        upgrade.OnClic(true);
        if (OnBuySomething != null)
            OnBuySomething();
    }
}
