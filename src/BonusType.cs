/*
 * What a pattern carries besides its planets, NONE first as the default of a pattern.
 */
public enum BonusType
{
    NONE,
    POWERUP,
    FUEL
}
