/*
 * Modal confirmation dialog that starts hidden and animates in and out with unscaled tweens, so it
 * works while the game is paused. Callers set ValidateAction and CancelAction and pick a
 * PopupStyle before Open. The chosen button runs its action and closes the dialog, while the ad
 * variant routes both actions through a rewarded video instead.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class Popup : MonoBehaviour
{
    [Header("References")]
    public Text MessageLabel;
    public Image Fader;

    public GameObject Panel;

    public System.Action ValidateAction;
    public System.Action CancelAction;

    [Header("Button")]
    public GameObject ValidateButton;
    public GameObject ValidateAddButton;
    public GameObject CancelButton;

    private CanvasGroup m_group;
    private bool AdMode;
    private Vector3 m_validatePosition;

    public void Awake()
    {
        Fader.color = new Color(0, 0, 0, 0f);

        Panel.transform.localScale = Vector3.zero;

        m_group = Panel.GetComponent<CanvasGroup>();
        m_group.alpha = 0;

        // Assumes a CameraRoot exists in the scene to supply the UI camera.
        this.GetComponent<Canvas>().worldCamera = FindObjectOfType<CameraRoot>().uiCamera;

        m_validatePosition = ValidateButton.transform.localPosition;
        SetAdMode(PopupStyle.NORMAL);
    }

    public void Open()
    {
        this.gameObject.SetActive(true);

        TweenAlpha.AddTween(Fader.gameObject, 0f, 0.5f, 0.1f).UnscaledTime = true;
        TweenAlpha.AddTween(Panel.gameObject, 0f, 1f, 0.1f).UnscaledTime = true;
        TweenScale.AddTween(Panel, Vector3.zero, Vector3.one, 0.1f, TweenTools.GetBumpFrames()).UnscaledTime = true;
    }

    public void Close()
    {
        TweenAlpha.AddTween(Fader.gameObject, 0.5f, 0f, 0.1f).UnscaledTime = true;
        TweenAlpha.AddTween(Panel.gameObject, 1f, 0f, 0.1f).UnscaledTime = true;
        TweenScale.AddTween(Panel, Vector3.one, Vector3.zero, 0.1f).UnscaledTime = true;
        // Deactivation waits 0.2 s of real time, longer than the 0.1 s tweens, so the close
        // animation is seen.
        StartCoroutine(DisableDelay(0.2f));
    }
    public void SetAdMode(PopupStyle style)
    {
        // Ad style falls back to the normal validate button when the ad-removal purchase is owned.
        AdMode = style == PopupStyle.AD && !PurchaseSaver.HasAdCleaner();

        ValidateButton.SetActive(!AdMode);
        ValidateAddButton.SetActive(AdMode);
        CancelButton.SetActive(style != PopupStyle.SINGLE_BUTTON);

        if (style == PopupStyle.SINGLE_BUTTON)
            ValidateButton.transform.localPosition = Vector3.zero;
        else
            ValidateButton.transform.localPosition = m_validatePosition;

        // Dims the ad button to 25% and blocks clicks when no ad is ready, even if that button is
        // currently hidden; once one is ready, the button is whole again.
        if (!AdManager.Instance.IsAdAvailable())
        {
            ValidateAddButton.GetComponentInChildren<Button>(true).interactable = false;
            ValidateAddButton.GetComponentInChildren<CanvasGroup>(true).alpha = 0.25f;
        }
        else
        {
            ValidateAddButton.GetComponentInChildren<Button>(true).interactable = true;
            ValidateAddButton.GetComponentInChildren<CanvasGroup>(true).alpha = 1f;
        }
    }

    IEnumerator DisableDelay(float delay)
    {
        yield return new WaitForSecondsRealtime(delay);
        gameObject.SetActive(false);
    }

    public void OnPopupValidate()
    {
        TweenScale.AddTween(ValidateButton, Vector3.one * 0.7f, Vector3.one, 0.15f).UnscaledTime = true;

        ValidateAction?.Invoke();

        Close();
    }

    public void OnPopupAdValidate()
    {
        // The actions are passed over as callbacks and are not run here; which one fires depends
        // on the ad's outcome.
        AdManager.Instance.ShowRewardedVideo(ValidateAction, CancelAction, null);
        Close();
    }

    public void OnCancel()
    {
        TweenScale.AddTween(CancelButton, Vector3.one * 0.7f, Vector3.one, 0.15f).UnscaledTime = true;

        CancelAction?.Invoke();

        Close();
    }
}
