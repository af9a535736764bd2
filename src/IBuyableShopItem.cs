/*
 * A cell of a shop page: it can be selected, and tells whether it can be bought now.
 */
public interface IBuyableShopItem
{
    void OnClic(bool forced);

    bool Byable();
}
