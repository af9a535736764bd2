/*
 * A collectible follower that keeps the base player pickup and lets power-ups interact with it
 * only while it is still static.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public class ReactorChargeCollectible : CollectibleFollower
{
    public override void OnCollid(Player player)
    {
        base.OnCollid(player);
    }

    public override void OnPowerUpCollid(BasePowerUP powerup)
    {
        if (m_state == FollowerState.Static)
            powerup.OnCollidWithObject(gameObject);
    }
}
