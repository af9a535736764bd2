/*
 * Fills a piggy-bank target each time the jumper hits it, storing the fill in the character's
 * saved punching level. A crack sprite's opacity shows how full it is. When the fill reaches
 * MaxValue, the bank bursts: it gives coins, hides its sprites, freezes time briefly, resets to
 * zero and asks the launcher for its bonus. Otherwise a hit effect plays with a shorter freeze.
 * Either way the new level is saved.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PadPunchingBag : MonoBehaviour, IJumperCollider
{
    public int MaxValue;
    public SpriteRenderer PiggyBank;
    public SpriteRenderer Fissure;
    public GameObject BusrtFX;
    public GameObject HitFX;
    
    private Player m_player;
    private int m_currentContent;

    public void Start()
    {
        m_player = GameObject.FindGameObjectWithTag("Player").GetComponent<Player>();

        m_currentContent = m_player.Charac.CurrentPunchingLevel;

        // The crack's alpha is the fill fraction; for example 150 out of a MaxValue of 200 gives
        // 0.75.
        Fissure.color = new Color(1, 1, 1, (float)m_currentContent / MaxValue);
    }

    public IEnumerator AddContent(float percent)
    {
        // Percent is scaled to whole points and truncated: 0.37 adds 37, and 0.005 adds nothing.
        m_currentContent += (int)(percent * 100);

        Fissure.color = new Color(1, 1, 1, (float)m_currentContent / MaxValue);

        if (m_currentContent >= MaxValue)
        {
            for (int i = 0; i < 15; i++)
            {
                m_player.GivePieces(transform.position + new Vector3(0, 2, 0), true);
            }

            Instantiate(BusrtFX, transform.position, Quaternion.identity);

            PiggyBank.color = new Color(1, 1, 1, 0);
            Fissure.color = new Color(1, 1, 1, 0);

            // Freezes the game for 0.5 s; the wait uses real time so that it still ends while the
            // time scale is 0.
            TimeManager.instance.SetTimeScale(0.0f, 0.5f);
            yield return new WaitForSecondsRealtime(0.5f);
            
            // The reset happens after the freeze, so the level saved below is 0 after a burst.
            m_currentContent = 0;

            m_player.Launcher.OnFilledBonus();
        }
        else
        {
            Instantiate(HitFX, transform.position, Quaternion.identity);
            TimeManager.instance.SetTimeScale(0.0f, 0.3f);
            yield return new WaitForSecondsRealtime(0.3f);
        }

        m_player.Charac.CurrentPunchingLevel = m_currentContent;
        m_player.Charac.SaveStatistics();
    }

    public void OnCollid(Player player)
    {
        player.OnhitPinata(this);
    }
}
