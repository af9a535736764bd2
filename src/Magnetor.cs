/*
 * Pulls coins toward the player through a child circle collider, whose radius drops to two thirds
 * on a default landing and returns to full on a jump.
 */
using UnityEngine;

public class Magnetor : BasePowerUP
{
    [Header("Magnetor")]
    public bool IsInfinit;

    private float m_defaultRadius;
    private CircleCollider2D m_collider;

    public override void Initialise(Player player)
    {
        m_collider = GetComponentInChildren<CircleCollider2D>();
        // Cached once here, so Initialise must run before OnJump or OnDefaultLand.
        m_defaultRadius = m_collider.radius;

        m_player = player;
        player.transform.rotation = Quaternion.identity;
        player.transform.position = transform.position;

        if (IsInfinit)
        {
            // A very large duration stands in for no expiry.
            m_duration = 2.1474836E+9f;
        }
    }

    public override void OnCollidWithObject(GameObject other)
    {
        Coin coin = other.GetComponent<Coin>();

        if (coin != null) coin.SetAttracked(m_player);
    }

    public void OnJump()
    {
        m_collider.radius = m_defaultRadius;
    }

    public void OnDefaultLand()
    {
        // Example: a default radius of 3 becomes 2.
        m_collider.radius = 2 * m_defaultRadius / 3;
    }
}
