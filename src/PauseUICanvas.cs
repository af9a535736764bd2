/*
 * Drives the in-game pause menu and the visibility of the pause canvas. Open freezes time through
 * TimeManager, fades in the backdrop and bump-scales the panel with unscaled-time tweens, since
 * game time is stopped. Close plays the reverse and unpauses once the tweens are done. Restart
 * asks for confirmation through a popup, then stops audio, restores time and reloads the scene.
 * Initialise must be given the player before a restart can stop its sounds.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System.Collections;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine.SocialPlatforms.GameCenter;

public class PauseUICanvas : MonoBehaviour
{
    // Panel + Fader
    public CanvasGroup Fader;
    public GameObject Panel;

    public ChallengeUIRoot ChallengeRoot;

    public Popup PopupPrefab;

    public Text BotCountText;

    private Player m_player;

    private CanvasGroup m_canvasFader;

    public void Initialise(Player player)
    {
        m_player = player;
        ChallengeRoot.Initialise(m_player);

        // The challenge panel stays hidden until the stored story progression reaches 3.
        if (ObscuredPrefs.GetInt("StoryProgression", 0) < 3)
        {
            ChallengeRoot.gameObject.SetActive(false);
        }

        ChallengeRoot.blazonL.gameObject.SetActive(false);
        ChallengeRoot.blazonR.gameObject.SetActive(false);
    }

    public void Awake()
    {
        // The whole canvas starts invisible and ignores input until OnGameStart.
        m_canvasFader = GetComponent<CanvasGroup>();
        m_canvasFader.alpha = 0;
        m_canvasFader.interactable = false;
        m_canvasFader.blocksRaycasts = false;

        Fader.alpha = 0;
        Fader.gameObject.SetActive(false);
        Panel.transform.localScale = Vector3.zero;

        // Looks up the title object by its exact name and replaces its text with a fixed string.
        GameObject pauseTitle = GameObject.Find("PauseTitle (3)");
        if (pauseTitle)
        {
            Text _label = pauseTitle.GetComponent<Text>();
            Debug.Log("----------------pauseUI: " + _label.text);
            if (_label != null)
            {
                _label.text = "暂停";
            }

        }
    }

    public void Open()
    {
        // A zero time scale means the game is already frozen, so a second Open is ignored.
        if (Time.timeScale == 0)
            return;

        // D4 pads the stored count to four digits, e.g. 7 shows as 0007.
        BotCountText.text = string.Format("探险次数 :{0:D4}", ObscuredPrefs.GetInt("BotCount", 0));

        ChallengeRoot.RebuildCards(false);

        TimeManager.instance.SetTimeScale(0, float.MaxValue);
        TimeManager.instance.SetPause(true);

        Fader.gameObject.SetActive(true);
        TweenAlpha.AddTween(Fader.gameObject, 0f, 1f, 0.2f).UnscaledTime = true;
        float finalScale = 1;

        // Garde fou iPhoneX
        if (PlanetTools.IsIphoneX())
        {
            // The panel opens at 90% size on those devices.
            finalScale = 0.9f;
        }

        TweenScale.AddTween(Panel, Vector3.zero, Vector3.one * finalScale, 0.2f, TweenTools.GetBumpFrames()).UnscaledTime = true;

        AdManager.Instance.ShowInterstitial(null);
    }

    public void Close()
    {
        // Scales from the current size, so closing during the open tween starts from wherever the
        // panel is.
        TweenScale.AddTween(Panel, Panel.transform.localScale, Vector3.zero, 0.2f, TweenTools.GetBumpFrames()).UnscaledTime = true;
        TweenAlpha.AddTween(Fader.gameObject, 1, 0, 0.2f).UnscaledTime = true;

        StartCoroutine(CloseRoutine());
    }

    IEnumerator CloseRoutine()
    {
        // Waits in real time, twice the 0.2 s tweens, since game time may still be stopped.
        yield return new WaitForSecondsRealtime(0.4f);
        Fader.gameObject.SetActive(false);
        TimeManager.instance.SetPause(false);
    }

    public void Restart()
    {
        Popup popInstance = GameObject.Instantiate(PopupPrefab);

        popInstance.MessageLabel.text = TranslationBase.Instance.GetTranslationFor("PAUSE_RESTART", new string[0]); ;
        popInstance.ValidateAction = RestartConfirmed;
        popInstance.CancelAction = null;
        popInstance.Open();
    }

    public void RestartConfirmed()
    {
        AudioControler.instance.StopMusic();

        TimeManager.instance.SetPause(false);

        // Stop Sound on player
        m_player.StopAllSounds();

        TimeManager.instance.SetTimeScale(1, float.MaxValue);
        // GetSceneAt(0) is the first currently loaded scene, which is reloaded behind the loading
        // screen.
        LoadingScene.instance.LoadScene(SceneManager.GetSceneAt(0).name, "UI_LOADING");
    }

    public void OnGameStart()
    {
        // Fades the canvas in over half a second while enabling input at once.
        TweenAlpha.AddTween(m_canvasFader.gameObject, 0f, 1f, 0.5f).UnscaledTime = true;
        m_canvasFader.interactable = true;
        m_canvasFader.blocksRaycasts = true;
    }

    public void OnJumpCancel()
    {
        // Hides the canvas again and stops it from catching clicks.
        TweenAlpha.AddTween(m_canvasFader.gameObject, 1f, 0f, 0.5f).UnscaledTime = true;
        m_canvasFader.interactable = false;
        m_canvasFader.blocksRaycasts = false;
    }
}
