/*
 * Stores reactor charge in units of 100 per usable charge, so partial refills build up before they
 * count as a charge. LoadCharac sets the player and the maximum for the level, and FirstJump may
 * spend an energy drink to raise that maximum and fill it. UseCharge and Refill change the amount
 * and report every change through OnFillChange. Update keeps the drink visual floating near the
 * player.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MicroReactor : MonoBehaviour
{

    public int ReactorChargeBonus;

    public delegate void FillReactorAction(int fillAmount, int maxFill);
    public float ReactorForce = 30.0f;

    public int MaxReactorCharge = 3;

    public FillReactorAction OnFillChange;
    public Action OnConsumeItem;

    public CollectibleFollower ReactorChargeFollower;

    private Player m_player;

    private float m_nextLocalTimer;
    private Vector3 m_localOffset = Vector3.zero;

    [Header("Feedback")]
    public SpriteRenderer Logo;
    public GameObject MiniReactorBurst;

    private Keyframe[] m_logoFrames;

    private int m_continousCharge;
    [Header("Visual")]
    public GameObject DrinkVisual;
    public Vector3 Offset;

    private bool m_isActive;


    /// <summary>
    /// Fills to whatever MaxReactorCharge holds when this is called. The logo curve stays at 0
    /// until 0.75 and reaches 1 at the end, and the logo starts fully transparent.
    /// </summary>
    public void Initialise()
    {
        m_continousCharge = 100 * MaxReactorCharge;
        var frames = new List<Keyframe>();
        frames.Add(new Keyframe(0.0f, 0.0f));
        frames.Add(new Keyframe((0.75f), 0.0f));
        frames.Add(new Keyframe((1.0f), 1.0f));
        m_logoFrames = frames.ToArray();

        Logo.color = new Color(1, 1, 1, 0);
    }

    public int ChargeCount()
    {
        // Integer division: a stored 250 reports 2 charges.
        return m_continousCharge / 100;
    }

    public void UseCharge()
    {
        m_continousCharge -= (100);
        FillChange();
        StartCoroutine(PlayBurst());
        
    }

    IEnumerator PlayBurst()
    {
        // The burst is spawned and time is slowed only after the current frame has ended.
        yield return new WaitForEndOfFrame();
        Instantiate(MiniReactorBurst, transform.position, transform.rotation);
        TimeManager.instance.SetTimeScale(0.25f, 0.25f);
    }

    public void Refill(int amount)
    {
        m_continousCharge += amount;
        FillChange();
    }

    private void FillChange()
    {
        // Every change passes through this clamp, so UseCharge at 0 leaves 0 and Refill can never
        // exceed the maximum.
        m_continousCharge = Mathf.Clamp(m_continousCharge, 0, MaxReactorCharge * 100);
        if(OnFillChange != null)
            OnFillChange(m_continousCharge, MaxReactorCharge*100);
    }

    public void SpawnCharger(Player player, Vector3 SpawnPosition)
    {
        var randomDirection = new Vector3(UnityEngine.Random.value - 0.5f, UnityEngine.Random.value- 0.5f, 0).normalized;

        var follower = Instantiate(ReactorChargeFollower, SpawnPosition + randomDirection*2.0f, Quaternion.identity);
        follower.SetRepulse(randomDirection, player);
    }

    public bool FirstJump(Player player)
    {
        // The visual is hidden whether or not a drink is spent.
        DrinkVisual.gameObject.SetActive(false);

        if (player.Charac.CurrentEnergyDrink <= 0 || !m_isActive)
            return false;

        ReactorChargeBonus = (int)player.Charac.GetCurrentDrinkBonus();

        // The bonus is added to the current maximum, so this relies on LoadCharac having reset
        // MaxReactorCharge for the level.
        MaxReactorCharge += ReactorChargeBonus;
        m_continousCharge = MaxReactorCharge * 100;
        player.Charac.AddEnergyDrink(-1);
        OnConsumeItem();
        return true;
    }

    public void LoadCharac(Player player, LevelState state)
    {
        m_isActive = (state == LevelState.Endless);
        m_player = player;
        MaxReactorCharge = (int)player.Charac.GetReactorCharge();
        ReactorChargeBonus = 0;

        if (player.Charac.CurrentEnergyDrink > 0 && m_isActive)
        {
            DrinkVisual.gameObject.SetActive(true);
        }
        else
            DrinkVisual.gameObject.SetActive(false);


    }

    public void Update()
    {
        if (m_player == null)
            return;

        //cette ligne permet pas au reacteur de bouger avec le joueur
        transform.rotation = Quaternion.identity;

        m_nextLocalTimer -= Time.deltaTime;
        // Every 0.6 seconds a new jitter is picked, up to 0.375 from the target on each axis. The
        // visual then moves a tenth of the remaining way each frame.
        if(m_nextLocalTimer < 0)
        {
            m_nextLocalTimer = 0.6f;
            m_localOffset = new Vector3(UnityEngine.Random.value - 0.5f, UnityEngine.Random.value - 0.5f, 0)*0.75f;
        }
        DrinkVisual.transform.position = Vector3.Lerp(DrinkVisual.transform.position, m_player.transform.position + Offset + m_localOffset, 0.1f);
    }



    public void OnNoCharge()
    {
        TweenAlpha.AddTween(Logo.gameObject, 1, 0.0f, 1.5f, m_logoFrames);
        FMODUnity.RuntimeManager.PlayOneShot("event:/SD/Shop/SFX_Shop_Item_NoMoney_01");
    }

}
