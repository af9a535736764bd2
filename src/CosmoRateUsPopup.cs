/*
 * Runs a rate-us popup that lives in a scene named RateUs. After a short delay it fades and scales
 * in, then loops a staggered shuriken reveal. On accept or cancel it records the prompt through
 * SaveManager, tweens out and unloads its scene. The static IsOpen flag is true from the end of
 * the opening delay until ClosePopup.
 */
using UnityEngine;
using UnityEngine.UI;
using FMODUnity;
using System.Collections;
using System.Collections.Generic;

public class CosmoRateUsPopup : MonoBehaviour
{
    public static bool IsOpen = false;
    public Image Fader;
    public GameObject Panel;
    public GameObject Hand;
    public List<GameObject> Shurikens;
    private float m_AnimationTimer;
    public void Awake()
    {
        Hand.SetActive(false);
        Fader.color = new Color(0, 0, 0, 0f);
        Panel.transform.localScale = Vector3.zero;
    }

    private IEnumerator Start()
    {
        // The first shuriken reveal fires after 1.2 s of scaled time. The opening delay uses
        // scaled time, while the wait before showing the hand uses real time.
        m_AnimationTimer = 1.2f;
        yield return new WaitForSeconds(0.3f);
        IsOpen = true;
        TweenAlpha.AddTween(Fader.gameObject, 0, 0.75f, 0.2f).UnscaledTime = true;
        float ratio = 1f;
        
        TweenScale.AddTween(Panel, Vector3.zero, Vector3.one * ratio, 0.2f, TweenTools.GetBumpFrames()).UnscaledTime = true;
        yield return new WaitForSecondsRealtime(0.5f);
        Hand.SetActive(true);
    }

    public void Update() {
        // Once the timer drops below zero a reveal starts. PlayAnimation resets the timer to 3.5
        // before its first yield, so only one coroutine starts per cycle.
        m_AnimationTimer -= Time.deltaTime;
        if(m_AnimationTimer < 0) {
            StartCoroutine(PlayAnimation());
        }
    }

    private IEnumerator PlayAnimation() {
        m_AnimationTimer = 3.5f;
        for(int i = 0; i < Shurikens.Count; i++) {
            Shurikens[i].SetActive(false);
        }
        // Shurikens reappear one at a time, with gaps of 0.3 s plus 0.05 s per index; with three
        // shurikens the gaps are 0.3, 0.35 and 0.4 s.
        for(int i = 0; i < Shurikens.Count; i++) {
            Shurikens[i].SetActive(true);
            yield return new WaitForSeconds(0.3f + i * 0.05f);
        }
        yield return new WaitForSeconds(1.5f);
    }

    public void RateAccept()
    {
        // Opens the market details page for the app, then closes.
        Application.OpenURL("market://details?id=com.pelnerix.cosmobot");
        RuntimeManager.PlayOneShot("event:/UI/UI_Gen_Clic");
        ClosePopup();
    }

    public void RateCanceled()
    {
        RuntimeManager.PlayOneShot("event:/UI/UI_Gen_NO_Clic");
        ClosePopup();
    }

    public void ClosePopup()
    {
        SaveManager.SetRate();

        TweenScale.AddTween(Panel, Vector3.one, Vector3.zero, 0.2f).UnscaledTime = true;
        TweenAlpha.AddTween(Fader.gameObject, 0.5f, 0, 0.2f).UnscaledTime = true;
        TweenAlpha.AddTween(Hand.gameObject, 0.5f, 0, 0.2f).UnscaledTime = true;

        // Unloading waits 0.5 s so the 0.2 s tweens finish first.
        StartCoroutine(RemoveSceneCoroutine());
        IsOpen = false;
    }

    System.Collections.IEnumerator RemoveSceneCoroutine()
    {
        yield return new WaitForSeconds(0.5f);
        UnityEngine.SceneManagement.SceneManager.UnloadSceneAsync("RateUs");
    }
}
