/*
 * Serializable lootbox configuration: the possible contents, the indices of the normal and rare
 * default entries, and gold multipliers indexed by best wave. CollectContent applies an entry's
 * reward to the player or the save data. GetValue gives the amount a card displays.
 */
using System.Collections.Generic;
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

[System.Serializable]
public class LootboxLevel
{
    public int DefaultLootContent;
    public int DefaultRareLootContent;

    public List<LootboxContent> Content;
    public List<int> GoldMultiplyer;

    public int ForcedItemCount = 1;
    public int RandomITemCount = 1;

    public void CollectContent(Player player, LootboxContent content)
    {
        switch (content.Type)
        {
            case Lootbox_lootType.GOLD:
                // GoldMultiplyer needs an entry for every reachable best wave. Data 50 with best
                // wave 2 and GoldMultiplyer[2] equal to 3 gives 150 gold. Data is cast to int,
                // which truncates any fraction.
                player.Charac.AddGold((int)content.Data * GoldMultiplyer[player.Charac.GetBestWave()]);
                return;
            case Lootbox_lootType.SHIELD:
                player.Charac.AddShield((int)content.Data);
                return;
            case Lootbox_lootType.REVIVE:
                player.Charac.Addrevive((int)content.Data);
                return;
            case Lootbox_lootType.CASH_MACHINE:
                player.Charac.AddCashMachin((int)content.Data);
                return;
            case Lootbox_lootType.FUEL:
                player.Charac.AddFuelBonus((int)content.Data);
                return;
            case Lootbox_lootType.DRINK:
                player.Charac.AddEnergyDrink((int)content.Data);
                return;
            case Lootbox_lootType.SKIN:
                // For example, Data 12 unlocks LootSkin012.
                PurchaseSaver.UnlockSkin("LootSkin"+ string.Format("{0:D3}", (int)content.Data));
                return;
            case Lootbox_lootType.EYE:
                // For example, Data 12 sets the flag Eyes_012 to true.
                SaveManager.SetBool("Eyes_" + string.Format("{0:D3}", (int)content.Data), true);
                return;
            default:
                return;
        }
    }

    public int GetValue(LootboxContent content)
    {
        switch (content.Type)
        {
            case Lootbox_lootType.GOLD:
                // Reads the best wave from the BestWave pref, using wave 0 when it is missing.
                return (int)content.Data * GoldMultiplyer[ObscuredPrefs.GetInt("BestWave", 0)];
            case Lootbox_lootType.SHIELD:
                return (int)content.Data;
            case Lootbox_lootType.REVIVE:
                return (int)content.Data;
            case Lootbox_lootType.CASH_MACHINE:
                return (int)content.Data;
            case Lootbox_lootType.FUEL:
                return (int)content.Data;
            case Lootbox_lootType.DRINK:
                return (int)content.Data;
            default:
                return (int)content.Data;
        }
    }

    public LootboxContent GetDefaultContent()
    {
        // DefaultLootContent and DefaultRareLootContent are indices into Content and must be in
        // range.
        return Content[DefaultLootContent];
    }

    public LootboxContent GetRareDefaultContent()
    {
        return Content[DefaultRareLootContent];
    }
}
