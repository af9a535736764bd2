/*
 * What a shop upgrade improves. The names are translation keys (NAME_title, NAME_desc, NAME_upgrade),
 * so their spelling must stay.
 */
public enum UpgradeButtonType
{
    REACTOR,
    REACTOR_AMPLI,
    BOTTLE,
    MAGNETOR,
    ECLATOR,
    DESTRUCTOR,
    PROPULSOR,
    METEOR,
    ESQUIVATOR,
    INVADOR,
    BONUS_CASH,
    BONUS_DRINK,
    BONUS_REVIVE,
    BONUS_SHIELD,
    BONUS_FUEL,
    FUEL_TANKER,
    FUEL_START,
    FUEL_AMPLI,
    STARTJUMP,
    PUNCHING_LEVEL
}
