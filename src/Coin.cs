/*
 * A collectible coin that pays gold to a colliding player once Initialise has given it its own and
 * its pattern's ids, as the base collects it (not while it still flies out). It passes power-up
 * contact on only while idle, and it reports its attraction to the run's statistics.
 */
using UnityEngine;

public class Coin : CollectibleFollower
{
    /// <summary>
    /// Passed to the player as the gold gain on collection; stays 1 unless Initialise sets it.
    /// </summary>
    private int m_gainMultiplicator = 1;
    private int m_id = -1;
    private int m_patternID = -1;

    [HideInInspector] public bool IsPerfect = false;

    private bool m_isEndOfPattern = false;

    //The coin's id as well as the pattern's id it's included in
    public void Initialise(int id, int patternID, bool ismaxPattern, int multiplicator)
    {
        m_id = id;
        m_patternID = patternID;

        m_isEndOfPattern = ismaxPattern;

        m_gainMultiplicator = multiplicator;
    }

	public override void OnCollid (Player player)
    {
        base.OnCollid(player);

        if (m_state != FollowerState.Repulsed)
            player.OnCollectGold(m_gainMultiplicator, IsPerfect);
    }

    public override void OnPowerUpCollid(BasePowerUP powerup)
    {
        if(m_state == FollowerState.Static)
            powerup.OnCollidWithObject(gameObject);
    }

    public override void SetAttracked(Player player)
    {
        base.SetAttracked(player);
        player.RunInformation.AttractGold(this, m_id, m_patternID, m_isEndOfPattern);
    }
}
