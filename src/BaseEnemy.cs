/*
 * Common base of the enemies spawned with a pattern. Initialise gives it the player and its ids
 * inside the pattern, and Build runs once every mob of that pattern exists. A player contact hands
 * the mob to Player.CollidWithMonster, which decides between death, shield and explosion. The
 * shield's burst calls the two-argument OnCollid, which explodes the mob after the delay without
 * touching the player. Invador bullets call Hit, which takes Life down and explodes the mob at
 * zero. Explode leaves BurstFX behind and destroys the mob.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BaseEnemy : MonoBehaviour, IJumperCollider
{
    [HideInInspector]
    public int MobId;
    [HideInInspector]
    public int PatternId;

    // LaserCollider clears it before forwarding a laser hit, so a direct hit explodes by default.
    public bool DestroyOnHit = true;

    public KillReason KillReason;
    public string death_Trigger = "Death_Ennemy";
    public GameObject BurstFX;

    [Header("Life")]
    public float Life = 1.0f;

    protected Player m_player;

    public virtual void Initialise(Player player, int patternId, int mobId)
    {
        m_player = player;
        PatternId = patternId;
        MobId = mobId;
    }

    // Called once all the mobs of the pattern are spawned; LaserMob and MobMoving find their
    // partners here.
    public virtual void Build(List<BaseEnemy> enemies)
    {
    }

    public virtual void Explode()
    {
        Instantiate<GameObject>(BurstFX, transform.position, Quaternion.identity);
        Destroy(gameObject);
    }

    public void Hit(float strength)
    {
        Life -= strength;
        if (Life <= 0)
        {
            Explode();
        }
    }

    public void OnCollid(Player player)
    {
        player.CollidWithMonster(this);
    }

    public void OnCollid(Player player, float delay)
    {
        StartCoroutine(ExplodeRoutine(delay));
    }

    IEnumerator ExplodeRoutine(float delay)
    {
        yield return new WaitForSeconds(delay);
        Explode();
    }
}
