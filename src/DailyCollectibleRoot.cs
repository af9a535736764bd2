/*
 * Shows the player's daily collectible progress as picked/total, for example 3/15, refreshed
 * through the Player's OnDailyCollectiblePick callback.
 */
using UnityEngine;
using UnityEngine.UI;

public class DailyCollectibleRoot : MonoBehaviour
{
    public Text CollectibleCountText;

    private Player m_player;
    public void Initialise(Player player)
    {
        m_player = player;
        // Assignment replaces any earlier handler, and the direct call below fills the text right
        // away.
        player.OnDailyCollectiblePick = OnDailyCollectiblePick;

        OnDailyCollectiblePick();
    }

    private void OnDailyCollectiblePick()
    {
        CollectibleCountText.text = m_player.DailyCollectibleCount.ToString()
            + "/" + m_player.DailyCollectibleTotalCount.ToString();
    }
}
