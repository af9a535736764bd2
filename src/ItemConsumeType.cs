/*
 * The items whose use the item pop-up shows.
 */
public enum ItemConsumeType
{
    BONUS_SHIELD,
    BONUS_DRINK,
    BONUS_FUEL,
    BONUS_CASH,
    SMALL_GOLD,
    MEDIUM_GOLD,
    LARGE_GOLD,
    LOOTBOX
}
