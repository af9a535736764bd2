/*
 * Writes the player's stock of the consumable picked by UpgradeType into CountLabel whenever
 * LoadInfo is called.
 */
using UnityEngine;
using UnityEngine.UI;

public class GetLootCount : MonoBehaviour
{
    public UpgradeButtonType UpgradeType;
    public Text CountLabel;

    public void LoadInfo(Player player)
    {
        int count = 0;

        // Any other upgrade type leaves count at 0, so the label reads 0; each listed case reads
        // one counter from player.Charac.
        switch (UpgradeType)
        {
            case UpgradeButtonType.BONUS_CASH:
                count = player.Charac.CurrentCashMachin;
                break;

            case UpgradeButtonType.BONUS_DRINK:
                count = player.Charac.CurrentEnergyDrink;
                break;

            case UpgradeButtonType.BONUS_REVIVE:
                count = player.Charac.CurrentRevive;
                break;

            case UpgradeButtonType.BONUS_SHIELD:
                count = player.Charac.CurrenShield;
                break;

            case UpgradeButtonType.BONUS_FUEL:
                count = player.Charac.CurrentFuelBonus;
                break;
        }

        CountLabel.text = count.ToString();
    }
}
