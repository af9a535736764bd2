/*
 * What a lootbox card holds; each name makes the LOOTBOX_NAME translation key.
 */
public enum Lootbox_lootType
{
    GOLD,
    SHIELD,
    REVIVE,
    CASH_MACHINE,
    FUEL,
    DRINK,
    SKIN,
    EYE
}
