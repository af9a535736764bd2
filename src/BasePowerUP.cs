/*
 * The active power-up spawned on the player. It keeps to the player's position, counts its time
 * down once SetDuration has started it (an infinite Magnetor holds a huge value instead), shows
 * the time left on its PowerUPVisual, and ends itself through RemovePowerUp(true) when the time is
 * out. Collectibles that touch its trigger are handed to their IPowerUpCllider.
 */
using UnityEngine;

public class BasePowerUP : MonoBehaviour
{
    public PowerUpType PowerType;
    public float JumpBonus;
    public PowerUPVisual Visual;

    protected Player m_player;
    protected float m_duration;

    private float m_totalDuration;

    public float Duration
    {
        get { return m_duration; }
    }

    public virtual void Initialise(Player player)
    {
        m_player = player;
    }

    public void SetDuration(float seconds)
    {
        m_duration = seconds;
        m_totalDuration = seconds;
        if (Visual != null)
            Visual.Reset();
    }

    public virtual void OnLand(Planet planet)
    {
    }

    // Only the Magnetor acts on what it touches.
    public virtual void OnCollidWithObject(GameObject other)
    {
    }

    public void RemovePowerUp(bool success)
    {
        m_player.RemovePowerUp(success);
        Destroy(gameObject);
    }

    protected virtual void Update()
    {
        transform.position = m_player.transform.position;

        // Nothing counts until SetDuration (or the Magnetor's infinite value) gives it time.
        if (m_duration <= 0)
            return;

        m_duration -= Time.deltaTime;
        if (Visual != null)
            Visual.SetRemaingTime(m_duration, m_totalDuration);

        if (m_duration <= 0)
            RemovePowerUp(true);
    }

    void OnTriggerEnter2D(Collider2D other)
    {
        IPowerUpCllider collectible = other.GetComponent<IPowerUpCllider>();
        if (collectible != null)
            collectible.OnPowerUpCollid(this);
    }
}
