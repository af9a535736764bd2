/*
 * What a real-money shop item sells. The names are translation keys (NAME_title, NAME_desc).
 */
public enum UpgradeButtonRealCurrencyType
{
    RM_AD_CLEANER,
    GOLD_MULTIPLIER,
    MEGA_LOOTBOX,
    STARTER_PACK
}
