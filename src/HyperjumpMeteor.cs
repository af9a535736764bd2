/*
 * Runs a timing challenge against a passing meteor, which scrolls by Speed every frame. OnWarn
 * raises the player's meteor event, and OnCollid opens the timing window by showing target
 * markers, fading them in and slowing time. While the window is open, Update measures the vertical
 * gap between CollisionPoint and the player, slides and tints the markers by it, and grades a
 * click as PERFECT, GOOD or OK against three thresholds, paying fuel, batteries and gold. A gap
 * below zero before any graded click is a fail. ResolveCollision closes the window and fades the
 * meteor out.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using FMODUnity;

/// <summary>
/// Serializable, so Unity stores and edits these threshold, fuel and gold values inline.
/// </summary>
[System.Serializable]
public class MeteorReward
{
    /// <summary>
    /// A click earns this reward when the gap is below this bound and not below an earlier entry's,
    /// so entries are expected in increasing order.
    /// </summary>
    public float Treshold;
    public RectTransform RectElemTransform;

    // Ammount of fuel reward
    public float Fuel;
    public int Gold;
}

public class HyperjumpMeteor : MonoBehaviour
{
    public GameObject CollisionPoint;
    public SpriteRenderer MeteorVisual;

    [Header("GameDesign")]
    public List<MeteorReward> SuccesThresolds;
    [Header("FXs")]
    [SerializeField]
    private GameObject m_successFX;
    [SerializeField]
    private GameObject m_failFX;
    [SerializeField]
    private Transform fxRoot;
    [SerializeField]
    private Transform fxTextRoot;
    [SerializeField]
    private GameObject m_perfectTimeFX;
    [SerializeField]
    private GameObject m_perfectTextFX;
    [SerializeField]
    private GameObject m_goodTextFX;
    [SerializeField]
    private GameObject m_okTextFX;
    [SerializeField]
    private GameObject m_failTextFX;

    [Header("Feedback")]
    public GameObject CanvasRoot;
    public Text SuccesText;

    private bool m_fading = false;
    private bool m_IsEnter = false;
    
    public Vector3 Speed;
    public GameObject targetRoot;
    public SpriteRenderer[] targetSprites;
    public Transform[] targetTransforms;

    /// <summary>
    /// Gap range over which the markers slide from their far to their near position; see the lerp
    /// in Update.
    /// </summary>
    public float distanceDivider;

    private static Color s_failColor = new Color(1.0f, 0.1f, 0.0f, 1.0f);
    private static Color s_okColor = new Color(1.0f, 0.25f, 0.0f, 1.0f);
    private static Color s_goodColor = new Color(1.0f, 0.75f, 0.0f, 1.0f);
    private static Color s_perfectColor = new Color(1.0f, 1.0f, 0.75f, 1.0f);

    /// <summary>
    /// Markers travel from y = 10 down to -0.3 as the gap closes.
    /// </summary>
    private static Vector3 s_targetPositionStart = new Vector3(0.0f, -0.3f, 0.0f);
    private static Vector3 s_targetPositionEnd = new Vector3(0.0f, 10.0f, 0.0f);

    public void Start()
    {
        CanvasRoot.SetActive(false);
        SuccesText.color = new Color(0.0f, 0.0f, 0.0f, 0.0f);
        targetRoot.SetActive(false);
        m_isPerfectTime = false;
    }

    private Player m_player;

    private bool m_isPerfectTime;

    public void Update()
    {
        // Movement is per frame, not multiplied by deltaTime, and continues outside the timing
        // window.
        transform.position = transform.position + Speed;

        if (!m_IsEnter)
        {
            return;
        }

        Vector3 distance = CollisionPoint.transform.position - m_player.transform.position;
        float distanceToCollision = distance.y;

        // Lerp clamps its factor to 0..1: with threshold 1 and divider 4, a gap of 3 gives 0.5 and
        // a marker at y = 4.85, and any gap at or below the perfect threshold pins the markers at
        // -0.3.
        Vector3 position = Vector3.Lerp(s_targetPositionStart, s_targetPositionEnd, (distanceToCollision - SuccesThresolds[0].Treshold) / distanceDivider);
        for (int i=0;i<targetTransforms.Length;i++)
        {
            targetTransforms[i].localPosition = position;
        }

        // Only Start clears this flag, so the perfect-time effect plays once per meteor even if
        // OnCollid runs again.
        if (distanceToCollision < SuccesThresolds[0].Treshold && !m_isPerfectTime)
        {
            m_isPerfectTime = true;
            Instantiate(m_perfectTimeFX, fxRoot.position, new Quaternion(0.0f, 0.0f, 0.0f, 1.0f));
        }

        // The early return skips click handling on that frame, and ResolveCollision stops later
        // updates.
        if (distanceToCollision < 0.0f)
        {
            RuntimeManager.PlayOneShot("event:/SD/Bot/SFX_Bot_PowerUp_Fail_01");
            SuccesText.text = "Fail";
            SuccesText.color = new Color(s_failColor.r, s_failColor.g, s_failColor.b, 0.0f);
            Instantiate(m_failTextFX, fxTextRoot.position, new Quaternion(0.0f, 0.0f, 0.0f, 1.0f));
            Instantiate(m_failFX, fxRoot.position, new Quaternion(0.0f, 0.0f, 0.0f, 1.0f));
            if (m_fadeCoroutine != null)
            {
                StopCoroutine(m_fadeCoroutine);
                m_fadeCoroutine = null;
            }
            m_fadeCoroutine = StartCoroutine(FadeCoroutine(false, s_failColor, 2.0f));
            ResolveCollision(1.0f);
            ResolveCollision(-1.0f);
            return;
        }

        // While a fade runs it owns the marker colours, so the grade tint is not applied.
        if(!m_fading)
            UpdateColor(distanceToCollision);

        if (Input.GetMouseButtonDown(0))
        {
            float successPercent = 0.0f;
            int coins = 0;
            if (distanceToCollision < SuccesThresolds[0].Treshold)
            {
                RuntimeManager.PlayOneShot("event:/SD/Bot/SFX_Bot_PowerUp_Perfect_01");
                SuccesText.text = "PERFECT";
                SuccesText.color = new Color(s_perfectColor.r, s_perfectColor.g, s_perfectColor.b, 0.0f);
                successPercent += SuccesThresolds[0].Fuel;
                coins += SuccesThresolds[0].Gold;
                Instantiate(m_perfectTextFX, fxTextRoot.position, new Quaternion(0.0f, 0.0f, 0.0f, 1.0f));
                Instantiate(m_successFX, fxRoot.position, new Quaternion(0.0f, 0.0f, 0.0f, 1.0f));
                if (m_fadeCoroutine != null)
                {
                    StopCoroutine(m_fadeCoroutine);
                    m_fadeCoroutine = null;
                }
                m_fadeCoroutine = StartCoroutine(FadeCoroutine(false, s_perfectColor, 2.0f));
                ResolveCollision(1.0f);
            }
            else if (distanceToCollision < SuccesThresolds[1].Treshold)
            {
                RuntimeManager.PlayOneShot("event:/SD/Bot/SFX_Bot_PowerUp_Good_01");
                SuccesText.text = "GOOD";
                SuccesText.color = new Color(s_goodColor.r, s_goodColor.g, s_goodColor.b , 0.0f);
                successPercent += SuccesThresolds[1].Fuel;
                coins += SuccesThresolds[1].Gold;
                Instantiate(m_goodTextFX, fxTextRoot.position, new Quaternion(0.0f, 0.0f, 0.0f, 1.0f));
                Instantiate(m_successFX, fxRoot.position, new Quaternion(0.0f, 0.0f, 0.0f, 1.0f));
                if (m_fadeCoroutine != null)
                {
                    StopCoroutine(m_fadeCoroutine);
                    m_fadeCoroutine = null;
                }
                m_fadeCoroutine = StartCoroutine(FadeCoroutine(false, s_goodColor, 2.0f));
                ResolveCollision(0.5f);
            }
            else if (distanceToCollision < SuccesThresolds[2].Treshold)
            {
                RuntimeManager.PlayOneShot("event:/SD/Bot/SFX_Bot_PowerUp_Ok_01");
                SuccesText.text = "OK";
                SuccesText.color = new Color(s_okColor.r, s_okColor.g, s_okColor.b, 0.0f);
                successPercent += SuccesThresolds[2].Fuel;
                coins += SuccesThresolds[2].Gold;
                Instantiate(m_okTextFX, fxTextRoot.position, new Quaternion(0.0f, 0.0f, 0.0f, 1.0f));
                Instantiate(m_successFX, fxRoot.position, new Quaternion(0.0f, 0.0f, 0.0f, 1.0f));
                if (m_fadeCoroutine != null)
                {
                    StopCoroutine(m_fadeCoroutine);
                    m_fadeCoroutine = null;
                }
                m_fadeCoroutine = StartCoroutine(FadeCoroutine(false, s_okColor, 2.0f));
                ResolveCollision(0f);
            }

            // A click at or beyond the OK threshold matches no grade: nothing is paid and the
            // window stays open, so the player may click again.
            GiveReward(successPercent, coins);
        }
    }

    private void GiveReward(float fuel, int gold)
    {
        // Fuel is scaled by the character's amplifier, but the battery count uses the unscaled
        // value truncated, so 2.7 fuel spawns two batteries.
        m_player.Tanker.AddFuel(fuel * m_player.Charac.GetFuelAmplificator());
        for (int i = 0; i < (int)(fuel); i++)
        {
            // Before normalising, x lies in -0.5..0.5 and y in -0.25..0.75, so batteries fly
            // mostly upward.
            m_player.Tanker.SpawnBattery(m_player, MeteorVisual.transform.position, new Vector3(Random.value - 0.5f, Random.value - 0.25f,0.0f).normalized);
        }

        for (int i=0; i<gold;i++)
        {
            m_player.GivePieces(MeteorVisual.transform.position, false, true, -1);
        }
    }


    private void UpdateColor(float distanceToCollision)
    {
        // Uses the same bands as the click grading, so the markers show the grade a click would
        // get right now.
        if (distanceToCollision < SuccesThresolds[0].Treshold)
        {
            SetTargetColor(s_perfectColor);
        }
        else if (distanceToCollision < SuccesThresolds[1].Treshold)
        {
            SetTargetColor(s_goodColor);
        }
        else if (distanceToCollision < SuccesThresolds[2].Treshold)
        {
            SetTargetColor(s_okColor);
        }
        else
        {
            SetTargetColor(s_failColor);
        }
    }

    /// <summary>
    /// fuelWon goes straight to ModifyHyperJumpFuel: 1 for PERFECT, 0.5 for GOOD, 0 for OK, and the
    /// fail path calls this with 1 and then -1. Clearing m_IsEnter ends the window, so Update only
    /// keeps moving the meteor.
    /// </summary>
    private void ResolveCollision(float fuelWon)
    {
        CanvasRoot.SetActive(true);
        m_IsEnter = false;
        m_player.Tanker.ModifyHyperJumpFuel(fuelWon);
        RuntimeManager.PlayOneShot("event:/SD/Enemy/SFX_Enemy_Asteroid_Crush_01");
        TimeManager.instance.SetTimeScale(0.1f, 0.5f);
        TweenAlpha.AddTween(MeteorVisual.gameObject, 1.0f, 0.0f, 0.5f);

        TimeManager.instance.SetTimeScaleDelayed(1f, 0.5f, float.MaxValue);
    }

    private void SetTargetColor(Color color)
    {
        for (int i=0;i<targetSprites.Length;i++)
        {
            targetSprites[i].color = color;
        }
    }

    private Coroutine m_fadeCoroutine;

    private IEnumerator FadeCoroutine(bool fadeIn, Color color, float speed)
    {
        m_fading = true;
        WaitForEndOfFrame wait = new WaitForEndOfFrame();

        Color startColor;
        Color endColor;
        if (fadeIn)
        {
            startColor = new Color(color.r, color.g, color.b, 0.0f);
            endColor = color;
        }
        else
        {
            startColor = color;
            endColor = new Color(color.r, color.g, color.b, 0.0f);
        }

        float time = 0.0f;
        while (time < 1.0f)
        {
            Color currentColor = Color.Lerp(startColor, endColor, time);
            SetTargetColor(currentColor);
            yield return wait;
            // time advances by deltaTime * speed, so a fade lasts about 1/speed seconds of scaled
            // time: 0.125 s for the fade-in at 8, 0.5 s for fade-outs at 2.
            time += Time.deltaTime * speed;
        }
        // The loop usually exits with time past 1, so the end colour is set explicitly.
        SetTargetColor(endColor);
        if (!fadeIn)
        {
            // Only a fade-out hides the markers; the fade-in started by OnCollid leaves them
            // shown.
            targetRoot.SetActive(false);
        }

        m_fading = false;
        m_fadeCoroutine = null;
    }

    public void OnCollid(Player player)
    {
        // Markers are reset to the far end before the first Update places them from the measured
        // gap.
        for (int i=0; i<targetTransforms.Length;i++)
        {
            targetTransforms[i].localPosition = s_targetPositionEnd;
        }
        m_IsEnter = true;
        m_player = player;
        targetRoot.SetActive(true);
        // Any running fade is stopped first so two fades never write the marker colours at once.
        if (m_fadeCoroutine != null)
        {
            StopCoroutine(m_fadeCoroutine);
            m_fadeCoroutine = null;
        }
        m_fadeCoroutine = StartCoroutine(FadeCoroutine(true, s_failColor, 8.0f));
        TweenScaleTime.AddTween(gameObject, 0.5f, 0.3f, 0.2f);

        TimeManager.instance.SetTimeScaleDelayed(0.3f, 0.2f, float.MaxValue);
        TimeManager.instance.SetTimeScale(0.35f, float.MaxValue);
    }

    public void OnWarn(Player player)
    {
        RuntimeManager.PlayOneShot("event:/SD/Bot/SFX_Bot_Death_Warning_01");
        // Only plays a sound and signals the player; it does not open the timing window.
        player.OnMeteorEnter.Invoke();
    }
}
