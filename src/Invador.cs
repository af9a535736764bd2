/*
 * Shooting power-up driven by press and release. OnDown spawns a bullet at the player's offset and
 * starts a real-time timer, and Update keeps that bullet attached and enlarges it once it is held
 * past BigShootTreshold. OnUp launches it and records it in m_bullets, so OnDestroy can remove any
 * bullets still alive. OnUp does nothing without an earlier OnDown, because m_pressed gates it.
 */
using System.Collections.Generic;
using UnityEngine;

public class Invador : BasePowerUP
{
    public InvadorBullet BulletPrefab;
    public Vector3 SpawnOffset;
    public float BigShootTreshold = 0.5f;
    public float Speed;

    private bool m_pressed = false;

    private float m_pressTimer;

    private List<InvadorBullet> m_bullets;

    private InvadorBullet       m_curentBullet;

    public override void Initialise(Player player)
    {
        base.Initialise(player);
        m_bullets = new List<InvadorBullet>();
    }

    public void OnDestroy()
    {
        for (int i = m_bullets.Count - 1; i >= 0; i--)
        {
            var bullet = m_bullets[i];

            // Bullets that already hit an enemy destroyed themselves and compare as null here, so
            // they are skipped.
            if(bullet != null)
            {
                Destroy(bullet.gameObject);
            }
        }
    }

    public void OnDown()
    {
        m_curentBullet = Instantiate(BulletPrefab, m_player.transform.position + SpawnOffset, Quaternion.identity);
        m_pressed = true;
        m_pressTimer = Time.realtimeSinceStartup;
    }

    public void OnUp()
    {
        if (m_pressed)
        {
            m_pressed = false;
            // A held bullet that already hit an enemy destroyed itself and compares as null.
            if (m_curentBullet == null)
                return;
            m_curentBullet.ThrowBullet();
            m_bullets.Add(m_curentBullet);

            // Example: with a threshold of 0.5, a 0.6 s hold gives strength 10 and a 0.3 s hold
            // gives strength 1.
            if (Time.realtimeSinceStartup - m_pressTimer > BigShootTreshold)
            {
                m_curentBullet.Strength = 10;
            }
            else
            {
                m_curentBullet.Strength = 1;
            }

            m_curentBullet = null;
        }
    }

    protected override void Update()
    {
        base.Update();
        if (m_curentBullet)
        {
            if (Time.realtimeSinceStartup - m_pressTimer >= BigShootTreshold)
            {
                // This scale is reapplied every frame while held, but OnGrowth changes the colour
                // only once.
                m_curentBullet.transform.localScale = 2 * Vector2.one;
                m_curentBullet.OnGrowth();
            }
            m_curentBullet.transform.position = m_player.transform.position + SpawnOffset;
        }
    }
}
