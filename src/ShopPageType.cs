/*
 * The pages of the shop.
 */
public enum ShopPageType
{
    ATELIER,
    POWERUP,
    MYSTERYBOX,
    SKIN,
    EXPRESSION
}
