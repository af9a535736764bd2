/*
 * Shows and hides the challenge panel around a ChallengeUIRoot, using fade and scale tweens, and
 * blocks closing while the completion animation runs. Initialise sets up the root, hides
 * everything and routes the root's reject prompts to OpenRejectPopup. A reject prompt first forces
 * a time-cheat check. Its callback opens the popup and enables the ad option only when no cheat
 * was reported and the NextReject cooldown has passed.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using CodeStage.AntiCheat.ObscuredTypes;
using System.Collections.Generic;
using System;
using CodeStage.AntiCheat.Detectors;

public class ChallengeViewPanel : MonoBehaviour
{
    public CanvasGroup Fader;
    public GameObject PanelRoot;

    public ChallengeUIRoot ChallengeRoot;

    [HideInInspector]
    public bool IsClosed;


    public Popup PopupPrefab;

    [Header("Btn")]
    public GameObject NextBtn;
    public GameObject CloseBtn;

    /// <summary>
    /// Cleared while the completion routine runs and by Open(false); Close does nothing while it is
    /// false.
    /// </summary>
    private bool m_closable = true;
    private bool m_isOpen;

    private Popup _popup;





    public void Initialise(Player player)
    {


        NextBtn.SetActive(false);
        ChallengeRoot.Initialise(player);
        // Starts hidden at zero alpha and zero scale, so the first Open tweens from nothing.
        gameObject.SetActive(false);
        Fader.alpha = 0;
        PanelRoot.transform.localScale = Vector3.zero;

        ChallengeRoot.OnRejectAsked = OpenRejectPopup;
        
        GetComponent<Canvas>().worldCamera = FindObjectOfType<CameraRoot>().uiCamera;
    }

    public void Open(bool canClose = true)
    {
        m_isOpen = true;
        m_closable = canClose;
        Fader.alpha = 0;
        PanelRoot.transform.localScale = Vector3.zero;

        TweenAlpha.AddTween(Fader.gameObject, 0, 1, 0.2f);

        float scale = 1;
        // The panel targets 90% scale on iPhone X layouts and full size elsewhere.
        if (PlanetTools.IsIphoneX())
            scale = 0.9f;

        TweenScale.AddTween(
            PanelRoot,
            PanelRoot.transform.localScale,
            Vector3.one * scale,
            0.2f, TweenTools.GetBumpFrames()
        );

        TweenAlpha.AddTween(gameObject, 0, 1, 0.2f);
        gameObject.SetActive(true);



        // Looks the title up by object name on each open; if it is not found, no title is changed.
        GameObject TitleObj = GameObject.Find("PauseTitle (2)");
        if (TitleObj)
        {
            Text title = TitleObj.GetComponent<Text>();
            if (title != null)
            {
                title.text = "任务";
            }
        }
        ADHelper.ShowBanner(false);
        AdManager.Instance.ShowInterstitial(null);
    }

    public void Close()
    {
        if (m_closable && m_isOpen)
        {
            m_isOpen = false;
            TweenAlpha.AddTween(Fader.gameObject, Fader.alpha, 0, 0.2f);
            TweenScale.AddTween(PanelRoot, PanelRoot.transform.localScale, Vector3.zero, 0.2f,
                TweenTools.GetBumpOutFrames());
            TweenAlpha.AddTween(gameObject, 1, 0, 0.2f);
            StartCoroutine(CloseRoutine());
            ADHelper.HideBanner(false);
        }
    }

    /// <summary>
    /// Deactivates after 0.3 s of real time, after the 0.2 s close tweens have ended.
    /// </summary>
    private IEnumerator CloseRoutine()
    {
        yield return new WaitForSecondsRealtime(0.3f);
        gameObject.SetActive(false);
    }

    public void OnChallengeCollect()
    {
        StartCoroutine(ChallengeCompletRoutine());
    }

    /// <summary>
    /// The panel stays unclosable for the whole root animation plus 0.25 s, then the Next button
    /// appears.
    /// </summary>
    private IEnumerator ChallengeCompletRoutine()
    {
        m_closable = false;

        yield return ChallengeRoot.ChallengeCompletRoutine();

        yield return new WaitForSecondsRealtime(0.25f);
        NextBtn.SetActive(true);

        m_closable = true;


    }

    public void OpenRejectPopup(string title, Action ValidateAction, Action cancelAction)
    {

        // While a check is already in progress, the request is dropped and no popup is created.
        if (!TimeCheatingDetector.Instance.IsCheckingForCheat)
        {
            _popup = Instantiate(PopupPrefab);
            _popup.MessageLabel.text = title;
            _popup.ValidateAction = ValidateAction;
            _popup.CancelAction = cancelAction;

            // The second callback passes true, so an incomplete check is treated as cheating and
            // the ad option stays disabled.
            TimeCheatingDetector.Instance.ForceCheck(TimeCheatingCallBack, () => { TimeCheatingCallBack(true); });

        }

    }

    /// <summary>
    /// Opens the popup created in OpenRejectPopup. Its ad style is disabled when cheating was
    /// reported or the NextReject cooldown is still running, and PopupStyle.ADNork otherwise.
    /// </summary>
    private void TimeCheatingCallBack(bool cheating)
    {
        DateTime TimeToCompare = DateTime.Parse(ObscuredPrefs.GetString("NextReject", DateTime.MinValue.ToString()));

        _popup.Open();

        if (cheating || TimeToCompare > DateTime.Now)
        {
            _popup.SetAdMode(PopupStyle.DISABLED);
        }
        else
        {
            _popup.SetAdMode(PopupStyle.ADNork);
        }

    }


}
