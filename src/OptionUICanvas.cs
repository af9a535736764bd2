/*
 * Runs the options overlay: it hides the options panel, the debug level field and several named
 * buttons on wake, and ticks the flag that matches the current language. Open freezes time, fades
 * in the dark backdrop and pops the panel in. Close reverses the tweens and unpauses once they
 * have finished. Every tween runs on unscaled time because the time scale is zero while the panel
 * is shown. OnGameStart, OnJumpCancel and OnJumpConfirm fade the whole canvas out, fade it back
 * in, or destroy it as a jump starts, is cancelled or is confirmed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.UI;

public class OptionUICanvas : MonoBehaviour
{
    public CanvasGroup m_canvasFader;
    public CanvasGroup Fader;
    public GameObject Panel;
    public Text VersionLabel;

    public InputField LevelDebugField;

    [Header("Flags")]
    public GameObject FlagRoot;
    
    /// <summary>
    /// Compares each flag button's language with the current code, ignoring case, so only the
    /// matching button shows its check mark; the flag row is then hidden.
    /// </summary>
    public void Initialise(Player mPlayer)
    {
        ChangeLangBtn[] buttons = FlagRoot.GetComponentsInChildren<ChangeLangBtn>();
        foreach (ChangeLangBtn item in buttons)
        {
            item.CheckMark.SetActive(string.Compare(TranslationBase.LanguageCode(), item.Lang, true) == 0 ? true : false);
        }
        FlagRoot.SetActive(false);
    }


    public void OnGameStart()
    {
        // Fades the whole canvas out over 0.5 s and stops it from taking clicks, so touches reach
        // the game below it.
        TweenAlpha.AddTween(m_canvasFader.gameObject, 1, 0, 0.5f).UnscaledTime = true;
        m_canvasFader.interactable = false;
        m_canvasFader.blocksRaycasts = false;
    }

    public void OnJumpCancel()
    {
        TweenAlpha.AddTween(m_canvasFader.gameObject, 0, 1, 0.5f).UnscaledTime = true;
        m_canvasFader.interactable = true;
        m_canvasFader.blocksRaycasts = true;
    }

    public void OnJumpConfirm()
    {
        // The 0.6 s delay lets the 0.5 s fade started by OnGameStart finish before the canvas is
        // removed.
        Destroy(gameObject, 0.6f);
    }

    public void Awake()
    {
        VersionLabel.text = "1.0.0";
        m_canvasFader = GetComponent<CanvasGroup>();
        m_canvasFader.alpha = 1;
        m_canvasFader.interactable = true;
        m_canvasFader.blocksRaycasts = true;
        Fader.alpha = 0;
        Fader.gameObject.SetActive(false);

        // A zero scale keeps the panel invisible until Open tweens it up from zero.
        Panel.transform.localScale = Vector3.zero;

        // Clearing the listeners first means the handler is registered only once on this field.
        LevelDebugField.onValueChanged.RemoveAllListeners();
        LevelDebugField.onValueChanged.AddListener(OnLevelDebugChange);

        LevelDebugField.gameObject.SetActive(false);

        // These lookups search the whole scene by name, and each one is skipped when no object
        // with that name is active.
        GameObject flagRoot = GameObject.Find("FlagRoot");
        if (flagRoot)
            flagRoot.SetActive(false);

        // Get clearSave button
        GameObject clearSaveBtn = GameObject.Find("ClearSave");
        if (clearSaveBtn)
            clearSaveBtn.SetActive(false);

        GameObject achievementBtn = GameObject.Find("Achievement");
        if (achievementBtn)
            achievementBtn.SetActive(false);

        GameObject inputField = GameObject.Find("InputField");
        if (inputField)
            inputField.SetActive(false);
    }

    private void OnLevelDebugChange(string levelText)
    {
        int level;
        // A failed parse leaves level at 0, so clearing the field or typing text sets
        // GoToSpecificWorld to 0.
        int.TryParse(levelText, out level);

        FindObjectOfType<LevelControler>().GoToSpecificWorld = level;
    }

    public void Open()
    {
        FMODUnity.RuntimeManager.PlayOneShot("event:/SD/Shop/SFX_Shop_Tab_ClickOn_01");
        // Sets the time scale to 0 with a maximum duration, which holds the game frozen until
        // Close unpauses it.
        TimeManager.instance.SetTimeScale(0, float.MaxValue);
        
        Fader.gameObject.SetActive(true);
        TweenAlpha.AddTween(Fader.gameObject, 0, 1, 0.2f).UnscaledTime = true;

        float scale = 1;
        // On iPhone X the panel opens to 90% of its size instead of full size.
        if (PlanetTools.IsIphoneX())
            scale = 0.9f;

        TweenScale.AddTween(Panel, Vector3.zero, Vector3.one * scale, 0.2f, TweenTools.GetBumpFrames()).UnscaledTime = true;
    }

    public void Close()
    {
        // Shrinks from the panel's current scale, so closing during the opening tween does not
        // snap.
        TweenScale.AddTween(Panel, Panel.transform.localScale, Vector3.zero, 0.2f, TweenTools.GetBumpFrames()).UnscaledTime = true;
        TweenAlpha.AddTween(Fader.gameObject, 1, 0, 0.2f).UnscaledTime = true;

        StartCoroutine(CloseRoutine());
    }

    private IEnumerator CloseRoutine()
    {
        // Waits 0.4 s of real time, twice the 0.2 s tweens, so the fade has ended before the
        // backdrop is switched off and the game resumes.
        yield return new WaitForSecondsRealtime(0.4f);

        Fader.gameObject.SetActive(false);
        TimeManager.instance.SetPause(false);
    }
}
