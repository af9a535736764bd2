/*
 * A floating shield visual that trails the player. When consumed, it spends one shield, refills
 * the reactor by an amount per shield level, spawns five chargers and slows time. LoadCharac sets
 * the player and turns the shield on only in Endless mode with shields left. FirstJump detaches
 * the visual so it can trail in world space.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class JumperShield : MonoBehaviour
{
    public float BurstRadius;

    /// <summary>
    /// A world-space offset from the player. FirstJump negates y, so the default -2 becomes 2.
    /// </summary>
    public Vector3 Offset = new Vector3(0.5f, -2, 0);
    public SpriteRenderer Visual;
    public List<int> ReactorChargePerLevel;

    Player m_player;
    float m_nextLocalTimer;
    Vector3 m_localOffset = Vector3.zero;
    bool m_consumed;
    bool m_isActive = false;

    /// <summary>
    /// A cast with zero direction works as an overlap test. Every BaseEnemy within radius of the
    /// mob's position receives OnCollid.
    /// </summary>
    public void OnMonsterExplode(Player player,BaseEnemy mob,float radius)
    {
        RaycastHit2D[] hits = Physics2D.CircleCastAll(mob.transform.position, radius, Vector2.zero);
        foreach(var hit in hits)
        {
            var monster = hit.collider.GetComponent<BaseEnemy>();
            if(monster != null)
            {
                monster.OnCollid(player,0.1f);
            }
        }
    }

    public void FirstJump(Player player)
    {
        Visual.transform.SetParent(null);
        Offset.y *= -1;
        m_player = player;
    }

    public bool OnConsume(Player player)
    {
        // m_consumed is never reset, so each shield object gives its reward at most once.
        if (m_consumed || m_isActive == false)
            return false;

        player.Charac.AddShield(-1);

        player.ChallengeManager.OnShieldConsume();
        m_consumed = true;
        TweenAlpha.AddTween(Visual.gameObject, 1, 0, 0.5f);
        StartCoroutine(HideShieldRoutine());

        // The level is read after AddShield(-1), so the list needs an entry for each level that
        // can remain after that decrement.
        player.Reactor.Refill(ReactorChargePerLevel[(int)player.Charac.GetCurrentShieldLevel()]);
        for (int i=0;i<5;i++)
        {
            player.Reactor.SpawnCharger(player, transform.position);
        }
       


        TimeManager.instance.SetTimeScale(0.2f, 0.5f);
        return true;
    }

    IEnumerator HideShieldRoutine()
    {
        // The one-second wait lets the 0.5 s fade finish before the object is hidden.
        yield return new WaitForSeconds(1f);
        this.gameObject.SetActive(false);
    }
    public void LoadCharac(Player player,LevelState state)
    {
        m_player = player;
        m_isActive = (state == LevelState.Endless);
        this.gameObject.SetActive(player.Charac.CurrenShield > 0 && m_isActive);
        Visual.gameObject.SetActive(player.Charac.CurrenShield > 0 && m_isActive);
    }

    public void Update()
    {
        if (m_player == null)
            return;
        // Every 0.4 s a new jitter is picked, in [-0.375, 0.375) on x and y. The visual then
        // closes 10% of the gap to its target each frame.
        m_nextLocalTimer -= Time.deltaTime;
        if (m_nextLocalTimer < 0)
        {
            m_nextLocalTimer = 0.4f;
            m_localOffset = new Vector3(Random.value-0.5f, Random.value-0.5f,0)*0.75f;
        }
        Visual.transform.position = Vector3.Lerp(Visual.transform.position, m_player.transform.position + Offset+ m_localOffset, 0.1f);
    }
}
