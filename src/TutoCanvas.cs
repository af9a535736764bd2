/*
 * Shows a tutorial tip over play and waits for a tap to dismiss it. Appears fades the canvas in
 * with a hand or an arrow and, after half a second of real time, starts accepting taps. Update
 * then catches a tap that lands outside UI, shows the check mark and pauses time, and ClicRoutine
 * fades the tip out and restores the time scale. Timing uses unscaled time throughout because the
 * game may be paused while a tip is up.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using FMODUnity;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class TutoCanvas : MonoBehaviour
{
    public CanvasGroup Group;
    public GameObject Hand;
    public GameObject Checked;
    public Text Tips;

    [Header("Visual")]
    public GameObject HandVisual;
    public GameObject ArrowVisual;

    private bool m_visible;
    private Player m_player;
    private Vector3 m_defaultHandPosition;
    private CameraRoot m_cameraRoot;


    public void Awake()
    {
        string language = TranslationBase.LanguageCode();

        // For these language codes the tip text auto-sizes only between 30 and 40.
        if (string.Equals(language, "JP", StringComparison.OrdinalIgnoreCase) ||
            string.Equals(language, "ZH-CN", StringComparison.OrdinalIgnoreCase) ||
            string.Equals(language, "ZH-TW", StringComparison.OrdinalIgnoreCase) ||
            string.Equals(language, "RU", StringComparison.OrdinalIgnoreCase) ||
            string.Equals(language, "KO", StringComparison.OrdinalIgnoreCase) ||
            string.Equals(language, "AR", StringComparison.OrdinalIgnoreCase))
        {
            Tips.resizeTextMinSize = 30;
            Tips.resizeTextMaxSize = 40;
        }


        // The tip starts hidden until Appears is called.
        Group.alpha = 0;
        Hand.SetActive(false);
    }

    public void Start()
    {
        // The camera rig is looked up once and its UI camera is assigned, so the canvas renders
        // through that camera.
        if (m_cameraRoot == null)
        {
            m_cameraRoot = FindObjectOfType<CameraRoot>();
        }

        GetComponent<Canvas>().worldCamera = m_cameraRoot.uiCamera;

    }
    public void Update()
    {
        // The player is found lazily on the first frame and has its input locked; Appears uses
        // this reference, so it expects Update to have run at least once.
        if (m_player == null)
        {
            m_player = FindObjectOfType<Player>();
            m_player.LockInput(true);
        }
        // Only a tap after AppearRoutine has set m_visible, and not over the UI or LoadingScene
        // layers, dismisses the tip; clearing m_visible first keeps one tip from being dismissed
        // twice.
        if (m_visible == true && !IsUIClic() && Input.GetMouseButtonDown(0))
        {
            m_visible = false;
            Checked.SetActive(true);
            Hand.SetActive(false);
            // These tweens use unscaled time because the time scale is set to zero just below,
            // which would otherwise stop them.
            TweenScale.AddTween(Checked, 3 * Vector3.one, 1 * Vector3.one, 0.1f).UnscaledTime = true;
            TweenAlpha.AddTween(Checked, 0, 1, 0.1f).UnscaledTime = true;

            RuntimeManager.PlayOneShot("event:/SD/UI/SFX_UI_TutoBox_Validation_01");

            TimeManager.instance.SetTimeScale(0, float.MaxValue);
            StartCoroutine(ClicRoutine());
        }
    }

    public IEnumerator ClicRoutine()
    {
        // After 0.35 seconds of real time the group fades out over 0.2 seconds and normal time
        // resumes.
        yield return new WaitForSecondsRealtime(0.35f);
        TweenAlpha.AddTween(Group.gameObject, 1f, 0f, 0.2f).UnscaledTime = true;
        TimeManager.instance.SetTimeScale(1, float.MaxValue);
        m_player.LockInput(true);
    }

    public bool IsUIClic()
    {
        // Raycasts through every EventSystem raycaster at the mouse position and reports whether
        // any hit object sits on the UI or LoadingScene layer.
        PointerEventData pointerData = new PointerEventData(EventSystem.current);
        pointerData.position = Input.mousePosition;
        List<RaycastResult> results = new List<RaycastResult>();
        EventSystem.current.RaycastAll(pointerData, results);

        foreach (RaycastResult r in results)
        {
            if (r.gameObject.layer == LayerMask.NameToLayer("UI") || r.gameObject.layer == LayerMask.NameToLayer("LoadingScene"))
            {
                return true;
            }
        }

        return false;
    }

        public void Appears(bool tap, bool handVisual = true)
        {
            HandVisual.SetActive(handVisual);
            ArrowVisual.SetActive(!handVisual);

            // Vector3.zero marks the hand position as not yet stored, so the first call records
            // the hand's laid-out position; a hand laid out at exactly zero is simply re-read each
            // time.
            if (m_defaultHandPosition == Vector3.zero)
            {
                m_defaultHandPosition = Hand.transform.localPosition;
            }

            Hand.SetActive(true);
            Checked.SetActive(false);
            TweenAlpha.AddTween(gameObject, 0, 1, 0.3f).UnscaledTime = true;
            m_player.LockInput(true);
            StartCoroutine(AppearRoutine());

            // A tap tip plays the Tap animation at the stored position; otherwise the Point
            // animation is shown at the world position of the reactor's tip point.
            if (tap)
            {
                Hand.GetComponent<Animator>().SetTrigger("Tap");

                Hand.transform.localPosition = m_defaultHandPosition;
            }
            else
            {
                Hand.GetComponent<Animator>().SetTrigger("Point");
                
                Hand.transform.position = m_cameraRoot.PlayerUI.ReactorRoot.TipToPoint.position;
            }

        }

        private IEnumerator AppearRoutine()
        {
            RuntimeManager.PlayOneShot("event:/SD/UI/SFX_UI_TutoBox_On_01");
            // Taps are ignored for the first half second of real time; only then is input unlocked
            // and the tip made dismissible.
            yield return new WaitForSecondsRealtime(0.5f);
            m_player.LockInput(false);
            m_visible = true;
        }
}
