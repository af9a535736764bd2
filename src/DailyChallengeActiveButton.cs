/*
 * Toggles the level between endless and daily-challenge mode and animates a portal to match.
 * Initialise must hand over the LevelControler before any click. Each click flips
 * LevelControler.State and replaces any running portal coroutine with an opening or closing one.
 * It then calls OnModeSwap.
 */
using System.Collections;
using UnityEngine;
using FMODUnity;

public class DailyChallengeActiveButton : MonoBehaviour
{
    public GameObject portalGo;
    public Transform portalTransform;

    public ParticleSystem[] FXsPortalIdle;
    public ParticleSystem[] FXsPortalOpen;
    public ParticleSystem[] FXsPortalClose;
    public float FXsPortalCloseTiming;

    public AnimationCurve portalAnimationCurve;
    public float portalAnimationDuration;
    public Vector3 portalScale;

    public void Awake()
    {
        portalGo.SetActive(false);
        // Keeps the z scale, so only x and y collapse to zero while hidden.
        portalTransform.localScale = new Vector3(0, 0, portalScale.z);
    }

    private LevelControler m_controler;
    public void OnClic()
    {
        // Any state other than Endless, including DailyChallenge, switches back to Endless.
        if (m_controler.State == LevelState.Endless)
        {
            RuntimeManager.PlayOneShot("event:/SD/UI/SFX_UI_Achievement_Square_Apparition_01");
            m_controler.State = LevelState.DailyChallenge;
        }
        else
        {
            RuntimeManager.PlayOneShot("event:/SD/UI/SFX_UI_Achievement_Square_Disparition_01");
            m_controler.State = LevelState.Endless;
        }

        var isDaily = m_controler.State == LevelState.DailyChallenge;
        // Stopping first keeps an opening and a closing animation from running at once. Both start
        // from the current scale, so an interrupted animation continues from where it stopped.
        StopAllCoroutines();
        if (isDaily)
        {
            StartCoroutine(PortalOpenCoroutine());
        }
        else
        {
            StartCoroutine(PortalCloseCoroutine());
        }

        m_controler.OnModeSwap();
    }

    public void Initialise(LevelControler levelControler)
    {
        m_controler = levelControler;
    }

    IEnumerator PortalOpenCoroutine()
    {
        var wait = new WaitForEndOfFrame();
        var startScale = portalTransform.localScale;

        portalGo.SetActive(true);
        FXsUtilities.Play(FXsPortalOpen);

        var time = 0f;
        // time is normalised to 0–1; with a 0.5 s duration it grows by twice the frame delta each
        // frame. The curve value drives an unclamped lerp, so overshoot is allowed.
        while (time < 1f)
        {
            portalTransform.localScale = Vector3.LerpUnclamped(startScale, portalScale, portalAnimationCurve.Evaluate(time));

            yield return wait;

            time += Time.deltaTime / portalAnimationDuration;
        }

        FXsUtilities.Play(FXsPortalIdle);
    }

    IEnumerator PortalCloseCoroutine()
    {
        var wait = new WaitForEndOfFrame();
        var startScale = portalTransform.localScale;
        var endScale = new Vector3(0, 0, portalScale.z);

        FXsUtilities.Stop(FXsPortalIdle);
        yield return new WaitForSeconds(0.25f);

        var fxPlayed = false;
        var time = 0f;
        while (time < 1f)
        {
            // Evaluates the curve backwards so closing mirrors opening, going from the current
            // scale toward zero in x and y.
            portalTransform.localScale = Vector3.LerpUnclamped(endScale, startScale, portalAnimationCurve.Evaluate(1 - time));

            // FXsPortalCloseTiming uses the same 0–1 scale, and the flag makes the close effect
            // play only once.
            if (!fxPlayed && time >= FXsPortalCloseTiming)
            {
                fxPlayed = true;
                FXsUtilities.Play(FXsPortalClose);
            }

            yield return wait;

            time += Time.deltaTime / portalAnimationDuration;
        }

        // The extra 0.25 s lets the close effects play before the portal is hidden.
        yield return new WaitForSeconds(0.25f);
        portalGo.SetActive(false);
    }

    public LevelState GetState()
    {
        return m_controler.State;
    }
}
