/*
 * Modal panel for choosing the bot's skin and eyes. `Initialise` links the recap view to the
 * player and sets up both item lists. `Open` pauses time, then fades and scales the panel in with
 * unscaled tweens and scrolls both lists to the saved selections. `Close` applies the current
 * choices to the player, animates out, and unpauses only after a delay. A completion percentage
 * across all skins and eyes is recomputed on initialise, close and refresh.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using System;
public class SkinPanel : MonoBehaviour {
    public CanvasGroup m_canvasFader;
    public CanvasGroup Fader;
    public GameObject Panel;
    public SkinRecapView RecapView;
    public ShopTabRoot TabRoot;
    public ShopPanelRoot PanelRoot;
    public SkinPanelView SkinPanelView;
    public ExpressionPanelView EyePanelView;

    public GameObject StartCanvas;

    [Header("Completion")]
    public Text CompletionText;
    public Image CompletionImg;

    public Action OnClose;
    
    private bool m_isOpen = false;
    private Vector2 m_defaultSize;

    /// <summary>
    /// The panel starts at zero scale with its fader hidden, so `Open`'s tweens grow and fade it
    /// from nothing.
    /// </summary>
    public void Awake()
    {
        m_canvasFader = GetComponent<CanvasGroup>();
        m_canvasFader.alpha = 1;
        m_canvasFader.interactable = true;
        m_canvasFader.blocksRaycasts = true;
        Fader.alpha = 0;
        Fader.gameObject.SetActive(false);
        Panel.transform.localScale = Vector3.zero;
        m_defaultSize= CompletionImg.GetComponent<RectTransform>().sizeDelta;
    }
    
    /// <summary>
    /// Must run before `Close`, which calls the two recap actions assigned here.
    /// </summary>
    public void Initialise(Player player) {
        RecapView.OnSkinChangeAction =player.ReloadSkin;
        RecapView.OnEyeChangeAction = player.ChangeEyes;

        SkinPanelView.Initialise(RecapView);
        EyePanelView.Initialise(RecapView, player);
        PanelRoot.Initialise(null);
        TabRoot.Initialise();

        ComputeCompletion();

        RecapView.SkinPanel = SkinPanelView;
        RecapView.EyePanelView = EyePanelView;
    }

    /// <summary>
    /// `total` accumulates through `ref` across both views. For example, 4 of 10 skins plus 5 of 10
    /// eyes gives 100*9/20 = 45%, with integer division truncating any fraction. At least one item
    /// must exist so that `total` is above zero.
    /// </summary>
    void ComputeCompletion()
    {
        int total = 0;
        int hasCount = SkinPanelView.GetCompletion(ref total);
        hasCount += EyePanelView.GetCompletion(ref total);
        int percentage = 100 * hasCount / total;
        
        CompletionText.text = percentage.ToString() + "%";
    }

    public void Open()
    {
        StartCanvas.SetActive(false);

        m_isOpen = true;
        gameObject.SetActive(true);

        // With the time scale at 0, every tween and wait in this panel uses unscaled or realtime
        // timing so it still plays.
        TimeManager.instance.SetTimeScale(0, float.MaxValue);
        TimeManager.instance.SetPause(true);
        Fader.gameObject.SetActive(true);

        TweenAlpha.AddTween(Fader.gameObject, .0f, 1, .2f).UnscaledTime = true;
        float scaleFactor = 1;
        if (PlanetTools.IsIphoneX())
        {
            scaleFactor = .9f;
        }
        TweenScale.AddTween(Panel, Vector3.zero, Vector3.one * scaleFactor, .2f, TweenTools.GetBumpFrames()).UnscaledTime = true;

        // The default eye ID of 100 is the value `SkinRecapView.OnEyeChange` treats as showing no
        // eye image. The saved skin ID is converted to a list index by `GetID`.
        int eyeID = CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt("EyeID", 100);
        int skinID = SkinPanelView.GetID(CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt("SkinID", 0));

        TabRoot.ForceClicOnId(0, skinID);

        // The skin list stays invisible until `OpenRoutine` scrolls it after the 0.2 s scale tween
        // and then fades it in.
        SkinPanelView.GetComponent<CanvasGroup>().alpha = 0;

        StartCoroutine(OpenRoutine(skinID));

        EyePanelView.ForceScroll(eyeID);
    }

    IEnumerator OpenRoutine(int skinID)
    {
        yield return new WaitForSecondsRealtime(.2f);
        SkinPanelView.ForceScroll(skinID);
        TweenAlpha.AddTween(SkinPanelView.gameObject, 0, 1, .2f).UnscaledTime = true;
    }

    public void Close()
    {
        if (m_isOpen)
        {
            StartCanvas.SetActive(true);

            SkinPanelView.SetEnable(false);

            // Pushes the current selection to the player through the callbacks wired in
            // `Initialise`.
            RecapView.OnSkinChangeAction();
            RecapView.OnEyeChangeAction();
            TweenScale.AddTween(Panel, Panel.transform.localScale, Vector3.zero, .2f, TweenTools.GetBumpFrames()).UnscaledTime = true;
            TweenAlpha.AddTween(Fader.gameObject, 1, 0, .2f).UnscaledTime = true;

            StartCoroutine(CloseRoutine());
            ComputeCompletion();

            if (OnClose != null)
            {
                OnClose();
            }
        }
    }

    IEnumerator CloseRoutine()
    {
        // Waits 0.4 s, past the 0.2 s out-tweens, before hiding the fader and lifting the pause.
        yield return new WaitForSecondsRealtime(.4f);
        Fader.gameObject.SetActive(false);

        TimeManager.instance.SetPause(false);
    }

    public void GoToProduct(string productName)
    {
    }

    /// <summary>
    /// Recomputes the percentage and notifies the close listener, such as the open button's
    /// pastille, without closing the panel.
    /// </summary>
    public void Refresh()
    {
        ComputeCompletion();
        if (OnClose != null)
        {
            OnClose();
        }
    }
}
