/*
 * Power-up pickup that runs a take-off sequence. Unless hard-spawned, it asks the player which
 * power-up to offer and destroys itself if there is none; hard-spawned gifts rely on
 * SetPowerUpType instead. On first contact it freezes time and plays the collect animation.
 * Animation events then call TakeOff and OnShuttleDestroy in that order, which lift the gift and
 * player, restore time and grant the power-up.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PowerUpGift : MonoBehaviour, IJumperCollider
{
    public List<PowerupToGO> PowerUps;
    public Animator CollectEffect;
    public GameObject TutoCanvas;

    [Header("HardProvider")]
    public bool IsHardSpawned;

    private bool m_collected;
    private Dictionary<PowerUpType, BasePowerUP> m_powerUps;
    private PowerUpType m_powerToSpawn;

    private Player m_player;
    private BasePowerUP m_powerUp;

    // Use this for initialization
    public void Start()
    {
        m_powerUps = new Dictionary<PowerUpType, BasePowerUP>();
        foreach (PowerupToGO powerUp in PowerUps)
        {
            // Dictionary.Add throws on a repeated Type, so each type may appear only once in
            // PowerUps.
            m_powerUps.Add(powerUp.Type, powerUp.powerUpObj);
        }
    }

    public void Update()
    {
        // The lookup happens once: after m_player is set, later frames return immediately.
        if (IsHardSpawned || m_player != null)
            return;

        var playerObj = GameObject.FindGameObjectWithTag("Player");

        m_player = playerObj.GetComponent<Player>();

        if (m_player == null)
            return;

        m_powerToSpawn = m_player.GetPowerTypeToSpawn();
        if (m_powerToSpawn == PowerUpType.None)
            Destroy(gameObject);
    }

    public void SetPowerUpType(PowerUpType type)
    {
        m_powerToSpawn = type;
    }

    public void OnCollid(Player player)
    {
        // Detaches on every contact, including repeats, before the single-collection check.
        transform.parent = null;
         
        if (!m_collected)
        {
            m_collected = true;
            if (m_powerToSpawn != PowerUpType.None)
            {
                FMODUnity.RuntimeManager.PlayOneShot("event:/SD/Bot/SFX_Bot_PowerUpMode_On_01");
                StartCoroutine(AddPowerUpCoroutine(player, m_powerToSpawn));
            }
        }
    }

    private IEnumerator AddPowerUpCoroutine(Player player, PowerUpType type)
    {
        // A dead player gets nothing, but the gift stays marked as collected.
        if (!player.IsDead())  
            {
                player.ChallengeManager.OnPowerupCollected();
                BasePowerUP powerUpPref = m_powerUps[type];
                player.transform.position = transform.position;

                // Time stays frozen until OnShuttleDestroy restores it, so the animator is
                // switched to unscaled time to keep the sequence moving.
                TimeManager.instance.SetTimeScale(0, float.MaxValue);
                CollectEffect.SetTrigger("Collect");
                CollectEffect.updateMode = AnimatorUpdateMode.UnscaledTime;



                m_player = player;
                m_powerUp = powerUpPref;
                m_player.EnterPowerUP();
            }
        yield break;
    }

    public void TakeOff()
    {
        StartCoroutine(TakeOffRoutine());
    }

    private IEnumerator TakeOffRoutine()
    {
        m_player.StartPowerEffect(m_powerUp);
        // The gift moves in local space and the player in world space, both 80 units up over 1.5
        // s.
        TweenPosition.AddTween(gameObject, transform.localPosition, transform.localPosition + new Vector3(0, 80, 0), 1.5f, TweenTools.SoftInLinearOut()).UnscaledTime = true; ;
        TweenPosition.AddTween(m_player.gameObject, transform.position, transform.position + new Vector3(0, 80, 0), 1.5f, TweenTools.SoftInLinearOut()).UnscaledTime = true; ;
        yield return new WaitForSecondsRealtime(1.5f);
        CollectEffect.SetTrigger("Destroy");
    }

    public void OnShuttleDestroy()
    {
        TimeManager.instance.SetTimeScale(1, float.MaxValue);
        m_player.AddPowerUp(TutoCanvas);
        m_powerUp = null;
        Destroy(this.gameObject, 0.5f);
    }

}
