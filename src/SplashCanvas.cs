/*
 * Drives the start-screen canvas. Initialise wires the gold, shop, daily box, gift, skin and
 * challenge views to the player, and daily-challenge mode hides the shop, daily box and challenge
 * button and skips the challenge panel. Later calls fade the whole canvas in or out through its
 * CanvasGroup. They switch interactable and blocksRaycasts together with the alpha tween, so a
 * hidden screen cannot take clicks.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class SplashCanvas : MonoBehaviour
{
    public GoldUIView GoldView;
    public ToShopButton ShopButton;
    public LootboxDailyRoot DailyBox;
    public ChallengeOpenButton ChallengeButton;
    public LootGiftPanel GiftPanel;
    public GameObject InvisibleButton;
    public GameObject JumpText;
    public SkinPanel Skins;
    public DailyChallengeUIBtn DailyBtn;

    [Header("Prefab")]
    public ChallengeViewPanel ChallengePanelPrefab;

    private ChallengeViewPanel m_challengePanel;

    private Player m_player;
    private LevelState _state;

    private bool _invisble;

    public void Initialise(Player player, LevelState state)
    {
        // When the obscured "BotCount" value is 1 or more, the jump hint is removed for good.
        if (CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt("BotCount", 0) >= 1)
        {
            Destroy(JumpText);
        }

        m_player = player;
        GoldView.Initialise(player);
        _state = state;

        DailyBtn.Initialise(player);

        if (state == LevelState.DailyChallenge)
        {
            ShopButton.gameObject.SetActive(false);
            DailyBox.gameObject.SetActive(false);
            ChallengeButton.gameObject.SetActive(false);
        }
        else 
        {
            ShopButton.Initialise(player);
            DailyBox.Initialise(player);
            // Opening the daily lootbox refreshes the gift count and the skin panel through
            // RefreshAfterLoot.
            DailyBox.OnOpenLootbox = RefreshAfterLoot;
            GiftPanel.RefreshLootCount(player);

            // The challenge panel exists only outside daily-challenge mode, where its button shows.
            m_challengePanel = Instantiate(ChallengePanelPrefab);
            m_challengePanel.Initialise(m_player);

            ChallengeButton.Initialise(player, m_challengePanel);
        }

        InvisibleButton.SetActive(false);

        var fb = GameObject.Find("FBButton");
        if(fb != null)
            fb.SetActive(false);

        ADHelper.HideBanner(false);
    }

    public void RefreshAfterLoot(Player player)
    {
        GiftPanel.RefreshLootCount(player);
        Skins.Refresh();
    }

    /// <summary>
    /// Toggles only the alpha: the first click fades from 1 to 0 and the next fades back to 1,
    /// while the CanvasGroup stays interactable throughout.
    /// </summary>
    public void InvisibleButtonClick()
    {
        _invisble = !_invisble;
        TweenAlpha.AddTween(gameObject, _invisble ? 1 : 0, _invisble ? 0 : 1, 0.25f).UnscaledTime = true;
    }

    public void OpenChallenge()
    {
        m_challengePanel.ChallengeRoot.RebuildCards(false);
        m_challengePanel.Open(true);
    }
    /// <summary>
    /// Flips between the two modes by scene name: from the daily challenge it loads Endless, and
    /// from any other state it loads DailyChallenge.
    /// </summary>
    public void SwitchModeDaily()
    {
        SceneManager.LoadScene(_state != LevelState.DailyChallenge? "DailyChallenge" : "Endless");
    }

    /// <summary>
    /// Fades the menu back only when the saved game mode is not the daily challenge and OnGameStart
    /// has already disabled it, so repeated calls do nothing.
    /// </summary>
    public void OnJumpCancel()
    {
        CanvasGroup canvas = GetComponent<CanvasGroup>();

        if (LocalSaveData.instance.GameMode != LevelState.DailyChallenge && !canvas.interactable)
        {
            canvas.interactable = true;
            canvas.blocksRaycasts = true;

            TweenAlpha.AddTween(gameObject, 0, 1, 0.25f).UnscaledTime = true;
        }
    }

    /// <summary>
    /// The interactable check makes this run once per hide. It also shows the banner ad that
    /// Initialise hid.
    /// </summary>
    public void OnGameStart()
    {
        CanvasGroup canvas = GetComponent<CanvasGroup>();

        if (canvas.interactable)
        {
            canvas.interactable = false;
            canvas.blocksRaycasts = false;

            TweenAlpha.AddTween(gameObject, 1, 0, 0.25f).UnscaledTime = true;

            ADHelper.ShowBanner(false);
        }
    }

    /// <summary>
    /// The 0.3 s delay lets a running 0.25 s fade finish before the object is destroyed.
    /// </summary>
    public void OnJumpConfirm()
    {
        Destroy(gameObject, 0.3f);
    }

    public void Activated(bool activated)
    {
        CanvasGroup canvas = GetComponent<CanvasGroup>();

        canvas.interactable = activated;
        canvas.blocksRaycasts = activated;

        TweenAlpha.AddTween(gameObject, activated ? 0 : 1, activated ? 1 : 0, 0.25f).UnscaledTime = true;
    }
}
