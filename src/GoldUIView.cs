/*
 * Shows the player's current gold in a label once Initialise has supplied a player, rewriting the
 * text only on frames where the amount changed.
 */
using UnityEngine;
using UnityEngine.UI;

public class GoldUIView : MonoBehaviour
{
    public Text CoinLabel;
    /// <summary>
    /// Starting at -1 makes the first update write the label unless gold is exactly -1.
    /// </summary>
    private int m_previousGold = -1;
    private Player m_player;

    public void Initialise(Player player)
    {
        m_player = player;
    }

    public void Update()
    {
        if( m_player != null )
        {
            if (m_player.Charac.CurrentGold != m_previousGold)
            {
                m_previousGold = m_player.Charac.CurrentGold;
                CoinLabel.text = PlanetTools.GetReadableInt(m_previousGold);
            }
        }
    }
}
