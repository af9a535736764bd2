/*
 * Runs the mega meteor sequence around the player. Initialize resets state and starts an intro
 * that moves the meteor in, fades in its UI and animates the life gauge, then lets the player
 * strike while fuel drains. Each click in Update starts a strike that costs the meteor life and
 * blocks further strikes for StrikeDelay. When fuel runs out, the remaining life is saved and the
 * player is told the meteor survived. When life reaches zero, the saved value is deleted and a
 * death sequence plays before the meteor is reported destroyed.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class MegaMeteor : MonoBehaviour
{
    public Transform rootTransform;
    public Vector3 CameraOffset;

    [Header("GD")]
    public int MaxMeteorLife = 500;
    public float FuelConsumeRate = 1;

    [Header("Intro")]
    public Vector3 StartPosition;
    public Vector3 EndPosition;
    public AnimationCurve SpawnAnimationCurve;
    public float SpawnDuration;

    [Header("Death")]
    public float FadeDuration;
    public float WaitEnd;
    public float SmallExplosionFrequency;
    public float SmallExplosionLimit;
    public float SmallExplosionSpawnRadius;
    public AnimationCurve DestructionAlphaCurve;
    public AnimationCurve DestructionTimeCurve;

    [Header("Visual")]
    public SpriteRenderer Visual;
    public Material BaseMaterial;
    public Material DeathMaterial;

    [Header("UI")]
    public GameObject HandRoot;
    public CanvasGroup Group;
    public Image lifeGauge;
    public float StrikeDelay;
    public int lifeLosePerStrike;

    [Header("FX")]
    public GameObject SmallExplosion;
    public ParticleSystem[] DestructionFX;
    public ParticleSystem[] StrikeFX;
    public Transform StrikeFXTransform;
    public StackableShakeController ShakeController;

    Player m_player;
    Camera m_Camera;

    bool m_canStrike;
    /// <summary>
    /// Remaining life, loaded from prefs so damage carries over between attempts; MaxMeteorLife is
    /// used when nothing is saved.
    /// </summary>
    int m_life;

    Transform m_transform;
    Transform m_playerTransform;

    /// <summary>
    /// Non-null while a strike or its cooldown is running, which makes Update ignore clicks.
    /// </summary>
    Coroutine m_strikeCoroutine;
    Coroutine m_canStrikeRoutine;

    WaitForSeconds m_strikeWait;
    WaitForEndOfFrame waitEndOfFrame;

    public void Initialize(Player player)
    {
        m_player = player;
        m_Camera = FindObjectOfType<CameraRoot>().mainCamera;

        m_canStrike = false;
        m_life = ObscuredPrefs.GetInt("MegaMeteor", MaxMeteorLife);

        Visual.material = BaseMaterial;
        lifeGauge.color = new Color(0, 0, 0, 1);
        Group.alpha = 0f;
        HandRoot.SetActive(false);

        m_transform = transform;
        m_playerTransform = m_player.transform;

        m_transform.localPosition = StartPosition;

        m_strikeWait = new WaitForSeconds(StrikeDelay);
        waitEndOfFrame = new WaitForEndOfFrame();

        gameObject.SetActive(true);

        StartCoroutine(SpawnRoutine());
    }

    IEnumerator SpawnRoutine()
    {
        TweenCameraSize.AddTween(m_Camera.gameObject, m_Camera.orthographicSize, 20f, 8f);

        float t = 0f;

        // t grows by frame time over SpawnDuration after each yield, so the first frame is placed
        // at curve time 0, and the position is snapped to EndPosition after the loop.
        while (t < 1f)
        {
            m_transform.localPosition = Vector3.Lerp(StartPosition, EndPosition, SpawnAnimationCurve.Evaluate(t));

            yield return waitEndOfFrame;

            t += Time.deltaTime / SpawnDuration;
        }

        m_transform.localPosition = EndPosition;
        t = 0f;

        while (t < 1f)
        {
            Group.alpha = t;
            yield return waitEndOfFrame;

            t += Time.deltaTime / 0.5f;
        }

        Group.alpha = 1f;

        Color gaugeStartColor = lifeGauge.color;
        // The gauge's blue channel encodes the life fraction, e.g. 250 of 500 gives 0.5. The gauge
        // moves from black to red with that blue over 0.5s, then loses the red over 0.25s.
        Color gaugeMidColor = new Color(1, 0, m_life / (float)MaxMeteorLife, 1f);
        Color gaugeEndColor = new Color(0,0, gaugeMidColor.b, 1);

        t = 0f;
        while (t < 1f)
        {
            lifeGauge.color = Color.Lerp(gaugeStartColor, gaugeMidColor, t);

            yield return waitEndOfFrame;

            t += Time.deltaTime / 0.5f;
        }

        t = 0f;
        while (t < 1f)
        {
            lifeGauge.color = Color.Lerp(gaugeMidColor, gaugeEndColor, t);

            yield return waitEndOfFrame;

            t += Time.deltaTime / 0.25f;
        }

        lifeGauge.color = gaugeEndColor;

        yield return new WaitForSeconds(1f);

        m_canStrikeRoutine = StartCoroutine(CanStrikeRoutine());
    }

    IEnumerator CanStrikeRoutine()
    {
        HandRoot.SetActive(true);

        m_canStrike = true;

        // Fuel drains at FuelConsumeRate per second of scaled time for as long as strikes are
        // allowed.
        while (m_player.Tanker.CurrentFuelCharge > 0)
        {
            yield return waitEndOfFrame;

            m_player.Tanker.RemoveFuel(FuelConsumeRate * Time.deltaTime);
        }

        m_canStrike = false;
        HandRoot.SetActive(false);

        // End megaMeteor

        TweenAlpha.AddTween(Group.gameObject, 1, 0, 0.25f).UnscaledTime = true;
        m_player.EndMegaMeteor(false);

        // Saves the surviving life so the next meteor resumes from it.
        ObscuredPrefs.SetInt("MegaMeteor", m_life);        
    }

    IEnumerator StrikeRoutine()
    {
        FMODUnity.RuntimeManager.PlayOneShot("event:/SD/Bot/SFX_Bot_Boss_Shot_01");

        StrikeFXTransform.position = m_playerTransform.position;
        FXsUtilities.Play(StrikeFX);

        ShakeController.Shake(0);
        
        m_life -= lifeLosePerStrike;

        if (m_life <= 0)
        {
            lifeGauge.color = new Color(0, 0, 0, 1);

            StartCoroutine(DeathCoroutine());

            // Deleting the key makes the next Initialize start from MaxMeteorLife.
            ObscuredPrefs.DeleteKey("MegaMeteor");

            // Stopping the fuel routine keeps it from later ending the meteor as survived and
            // saving life over the deleted key.
            StopCoroutine(m_canStrikeRoutine);
            m_canStrike = false;
            HandRoot.SetActive(false);
            TweenAlpha.AddTween(Group.gameObject, 1, 0, 0.25f).UnscaledTime = true;

            m_strikeCoroutine = null;
        }
        else
        {
            lifeGauge.color = new Color(0, 0, m_life / (float)MaxMeteorLife, 1f);
            
            // Waiting here before clearing m_strikeCoroutine is the cooldown between strikes.
            yield return m_strikeWait;

            m_strikeCoroutine = null;
        }
    }

    IEnumerator DeathCoroutine()
    {
        TweenCameraSize.AddTween(m_Camera.gameObject, m_Camera.orthographicSize, 40, 5f);

        Visual.material = DeathMaterial;
        FXsUtilities.Play(DestructionFX);
        
        Color startColor = Visual.color;
        Color endColor = new Color(startColor.r, startColor.g, startColor.b, 0f);


        ShakeController.Shake(1);

        float explosionTimer = 0f;
        Transform bossTransform = Visual.transform;

        FMODUnity.RuntimeManager.PlayOneShot("event:/SD/Enemy/SFX_Enemy_Boss_Explosion_01");

        float t = 0f;
        while (t < 1f)
        {
            // Time scale follows DestructionTimeCurve; because t advances by scaled deltaTime, the
            // fade, the explosion timer and the WaitEnd wait all run in scaled time too.
            TimeManager.instance.SetTimeScale(DestructionTimeCurve.Evaluate(t), 0.1f);

            Visual.color = Color.Lerp(startColor, endColor, DestructionAlphaCurve.Evaluate(t));

            explosionTimer += Time.deltaTime;
            // Small explosions spawn every SmallExplosionFrequency seconds until t reaches
            // SmallExplosionLimit, on a circle whose radius grows with t, e.g. t of 0.5 with a
            // radius of 4 places one 2 units from the centre.
            if(explosionTimer > SmallExplosionFrequency && t < SmallExplosionLimit)
            {
                explosionTimer = 0f;
                
                float multiplier = t * SmallExplosionSpawnRadius;
                float angle = Random.Range(0f, Mathf.PI * 2f);

                Vector3 pos = new Vector3(Mathf.Sin(angle), Mathf.Cos(angle), 0f) * multiplier;
                Transform explosion = Instantiate(SmallExplosion, bossTransform).transform;

                FMODUnity.RuntimeManager.PlayOneShot("event:/SD/Enemy/SFX_Enemy_Boss_Explosion_FX_01");

                explosion.localPosition = pos;
            }

            yield return waitEndOfFrame;

            t += Time.deltaTime / FadeDuration;
        }

        Visual.color = endColor;

        Visual.material = BaseMaterial;

        yield return new WaitForSeconds(WaitEnd);

        m_player.EndMegaMeteor(true);
    }

    public void Update()
    {
        // Follows the player every frame, which needs Initialize to have set m_playerTransform
        // first.
        rootTransform.position = m_playerTransform.position;

        if (!m_canStrike)
            return;

        if (Input.GetMouseButtonDown(0))
        {
            if (m_strikeCoroutine == null)
                m_strikeCoroutine = StartCoroutine(StrikeRoutine());
        }
    }
}
