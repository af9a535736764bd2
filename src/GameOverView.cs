/*
 * Runs the end-of-run screen for both the endless and the daily challenge modes. Initialise must
 * come first: it hides panels and buttons, saves the gauge size and creates the loot and challenge
 * panel instances that the animation coroutines later use. A play method then fills the texts and
 * starts a coroutine that tweens the panel in, counts up the run's values and ends by revealing
 * the buttons. While animating, a click in Update sets m_skiped, which cuts count loops short and
 * skips waits; several steps clear it again so one click does not skip the next stage.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Analytics;
using CodeStage.AntiCheat.ObscuredTypes;
using Facebook.Unity;

public class GameOverView : MonoBehaviour
{
    public GameObject RestartBtn;
    public ToShopButton ShopButton;

    public GameObject AdButton;

    public GameObject BestRun;
    public GameObject PanelRoot;

    public ParticleSystem FXBestDistance;

    [Header("Ttitle")]
    public Text BotCount;
    [Header("Coin")]
    public Text coinRunText;
    public Text CoinTotalText;
    public GoldMultiplierFeedback multiplierFeedback;
    [Header("Meters")]
    public Text MeterProgression;
    public Text BestMeterText;
    public Text BestFixText;
    [Header("Death")]
    public Text DeathReason;
    public GameObject DeathRoot;
    public GameObject TutoFuel;

    [Header("Loot")]
    public LootboxPanel LootPanelPrefab;

    [Header("Challenge")]
    public ChallengeViewPanel Challenge;

    [Header("DailyChallenge")]
    public CanvasGroup SuccesGroup;
    public Text coinRunText_Daily;
    public Text boulonText_Daily;
    public Text CoinTotalText_Daily;
    /// <summary>
    /// Its sizeDelta at Initialise is taken as the full-width gauge; the daily routine scales only
    /// the x size by the share of collectibles gathered.
    /// </summary>
    public RectTransform ProgressGauge;

    /// <summary>
    /// Initialise and the daily routine index entries 0 to 2 directly, so the list needs at least
    /// three stars; they are only activated on a daily win.
    /// </summary>
    public List<GameObject> Stars;
    /// <summary>
    /// Gets collectibleCount / 2 with integer division, the same threshold that activates the
    /// second star; FullText gets the full count needed for the third.
    /// </summary>
    public Text MidText;
    public Text FullText;

    public GameObject RestartBtn_daily;
    public GameObject AdButton_daily;
    public Text DeathReason_Daily;
    public GameObject DeathRoot_Daily;
    public GameObject PanelRoot_Daily;

    [Header("Card")]
    public GameObject CardRoot;
    public LootboxCard Card;
    public Text CardTitle;
    public Image SkinVisual;
    public Image EyeSkinCard;
    public Image CardLocker;

    public CalendarController Calendar;

    private Player m_player;
    /// <summary>
    /// Set by Update on a click during animation and read by each count loop and optional wait;
    /// PlayLootReport, PlayChallengeReport and the daily routine clear it so a click used for one
    /// stage does not skip later ones.
    /// </summary>
    private bool m_skiped;
    private bool m_inAnimation;
    /// <summary>
    /// Best distance read from prefs in Initialise; a run longer than this shows the new-record
    /// banner and effect.
    /// </summary>
    private float m_bestRun = 0;
    private List<Vector3> m_waveToPos;
    /// <summary>
    /// Created in Initialise and again in ContinueAccepted, so each game over after a continue uses
    /// a fresh panel; PlayLootReport waits while it is active.
    /// </summary>
    private LootboxPanel m_lootPanel;
    /// <summary>
    /// Stored by PlayGameOverAnimation and used by ContinueAccepted to set the music progression
    /// for the resumed run.
    /// </summary>
    private int m_runMeter;
    private Vector2 m_defaultProgressGauge;

    /// <summary>
    /// Hides the stars, relabels the two objects found by name when they are active and carry a
    /// Text, and requests an interstitial ad with no callback.
    /// </summary>
    public void Awake()
    {
        for (int i = 0; i < Stars.Count; ++i)
        {
            GameObject star = Stars[i];
            star.SetActive(false);
        }

        GameObject totalCoinGO = GameObject.Find("TotalCoinLabel");

        if (totalCoinGO != null)
        {
            Text label = totalCoinGO.GetComponent<UnityEngine.UI.Text>();

            if (label != null)
            {
                label.text = "最高金币"; // set string
            }
        }

        GameObject bestNewGO = GameObject.Find("Best new");

        if (bestNewGO != null)
        {
            Text label = bestNewGO.GetComponent<UnityEngine.UI.Text>();

            if (label != null)
            {
                label.text = "最佳里程"; // set string
            }
        }

        AdManager.Instance.ShowInterstitial(null);
    }

    public void Restart()
    {
        RestartValidate();
    }

    /// <summary>
    /// Reloads the first loaded scene, except that the tutorial scene is replaced by Endless so a
    /// restart after the tutorial starts a normal run; music is stopped before the load is
    /// requested.
    /// </summary>
    public void RestartValidate()
    {
        string sceneName = SceneManager.GetSceneAt(0).name;

        if (sceneName == "Tuto")
        {
            sceneName = "Endless";
        }

        AudioControler.instance.StopMusic();
        LoadingScene.instance.LoadScene(sceneName, "UI_LOADING");
        FMODUnity.RuntimeManager.PlayOneShot("event:/SD/UI/SFX_UI_Button_ClickOn_01");
    }

    public void Continue()
    {
        // ContinueAccepted is passed as the first callback and the other two as null, so the run
        // resumes only if the ad manager invokes it.
        AdManager.Instance.ShowRewardedVideo(ContinueAccepted, null, null);
    }

    public void ContinueAccepted()
    {
        // The screen is hidden and the player resumed before anything else; a new loot panel
        // instance is then made for the next game over.
        gameObject.SetActive(false);

        m_player.OnContinue();

        m_lootPanel = Instantiate(LootPanelPrefab);
        m_lootPanel.Initialise(m_player);
        m_lootPanel.forceAd = true;

        AudioControler.instance.PlayMusic("event:/MUSIC/MUS_Cosmobot_01", 0);
        // Progression is one above the wave for the distance stored by the last
        // PlayGameOverAnimation.
        AudioControler.instance.SetProgression(PlanetTools.WaveFromMeter(m_runMeter) + 1);

        string nameEvent = "OnAd";
        // Logs the accepted continue with the saved bot count, current gold and best wave;
        // ChallengeSwap is always empty here, and the Facebook event below records the same
        // acceptance.
        Analytics.CustomEvent(
            nameEvent,
            new Dictionary<string, object>
            {
                { "BotCount", ObscuredPrefs.GetInt ("BotCount", 0).ToString ()},
                { "Accepted", true},
                { "Source", "Continue Level"},
                { "Gold", m_player.Charac.CurrentGold},
                { "level", m_player.Charac.GetBestWave()},
                { "ChallengeSwap", string.Empty}
            }
        );

        Dictionary<string, object> fbParameter = new Dictionary<string, object>();
        fbParameter[AppEventParameterName.ContentID] = "OnAd";
        fbParameter[AppEventParameterName.Success] = "true";
        fbParameter[AppEventParameterName.Description] = "Rewarded Ad accepted";

        FB.LogAppEvent("ad_accepted", null, fbParameter);
    }

    public void Initialise(Player player)
    {
        m_player = player;
        m_defaultProgressGauge = ProgressGauge.sizeDelta;

        var lcode = TranslationBase.LanguageCode();

        // For these language codes, compared case-insensitively, the death reason text's best-fit
        // size range narrows to 45 to 50.
        if (
            string.Equals(lcode, "JP", StringComparison.OrdinalIgnoreCase)
            || string.Equals(lcode, "ZH-CN", StringComparison.OrdinalIgnoreCase)
            || string.Equals(lcode, "ZH-TW", StringComparison.OrdinalIgnoreCase)
            || string.Equals(lcode, "RU", StringComparison.OrdinalIgnoreCase)
            || string.Equals(lcode, "KO", StringComparison.OrdinalIgnoreCase)
            || string.Equals(lcode, "AR", StringComparison.OrdinalIgnoreCase)
            )
        {
            DeathReason.resizeTextMinSize = 45;
            DeathReason.resizeTextMaxSize = 50;
        }

        int botCount = ObscuredPrefs.GetInt("BotCount", 0);

        // D4 pads to at least four digits: 7 gives 0007, while 12345 is shown in full.
        BotCount.text = string.Format("探险次数: {0:D4}", botCount);

        PanelRoot.transform.localScale = Vector3.zero;
        PanelRoot_Daily.transform.localScale = Vector3.zero;

        GetComponent<CanvasGroup>().alpha = 0;

        m_bestRun = ObscuredPrefs.GetFloat("BestRun", 0);

        // With no recorded runs there is no best distance, so a dash is shown; otherwise the float
        // uses its default format, for example 1234.5 gives 1234.5 m.
        if (botCount == 0)
        {
            BestMeterText.text = "-";
        }
        else
        {
            BestMeterText.text = m_bestRun + " m";
        }

        RestartBtn.SetActive(false);
        AdButton.SetActive(false);
        RestartBtn_daily.SetActive(false);
        AdButton_daily.SetActive(false);
        ShopButton.gameObject.SetActive(false);
        BestRun.SetActive(false);

        ShopButton.Initialise(player);

        DeathReason.text = string.Empty;

        // PlayLootReport and PlayChallengeReport drive the instances made here.
        m_lootPanel = Instantiate(LootPanelPrefab);
        m_lootPanel.Initialise(player);
        m_lootPanel.forceAd = true;

        // The field is overwritten with its clone, so later code works on the instance and not on
        // the assigned object.
        Challenge = Instantiate(Challenge);
        Challenge.Initialise(player);
        CardRoot.SetActive(false);

        Stars[0].transform.localScale = 4 * Vector3.one;
        Stars[1].transform.localScale = 4 * Vector3.one;
        Stars[2].transform.localScale = 4 * Vector3.one;

        Stars[0].GetComponent<Image>().color = new Color(1, 1, 1, 0);
        Stars[1].GetComponent<Image>().color = new Color(1, 1, 1, 0);
        Stars[2].GetComponent<Image>().color = new Color(1, 1, 1, 0);

        for (int i = 0; i < Stars.Count; ++i)
        {
            GameObject star = Stars[i];
            star.SetActive(false);
        }
    }

    public void PlayGameOverAnimation(LevelControler world, int run, int goldRun, int totalgold, string deathreason, Player player)
    {
        PanelRoot.SetActive(true);
        PanelRoot_Daily.SetActive(false);

        m_runMeter = run;
        m_inAnimation = true;

        coinRunText.text = "0";
        // Total starts at the amount before this run, for example 500 total and 120 earned shows
        // 380; the coroutine may later replace it.
        CoinTotalText.text = (totalgold - goldRun).ToString();

        // A null reason shows an ellipsis; an empty string is shown as it is. On a first run the
        // coroutine replaces either with TUTO_UPGRADE.
        if (deathreason == null)
        {
            DeathReason.text = ". . .";
        }
        else
        {
            DeathReason.text = deathreason;
        }

        // The coroutine runs up to its first yield immediately; the button states set below are in
        // place long before ShowButtonRoutine reveals the buttons.
        StartCoroutine(AnimationRoutine(player, run, goldRun, totalgold));
        ShopButton.Initialise(player);

        int botCount = ObscuredPrefs.GetInt("BotCount", 0);

        // Thresholds are cumulative and checked on every game over: with 50 runs the 15, 30 and 50
        // run achievements are each reported at 100.
        if (botCount >= 15)
        {
            SocialManager.Instance.ReportAchievement("ACHIEVEMENT_ID_15_RUNS", 100);
        }

        if (botCount >= 30)
        {
            SocialManager.Instance.ReportAchievement("ACHIEVEMENT_ID_30_RUNS", 100);
        }

        if (botCount >= 50)
        {
            SocialManager.Instance.ReportAchievement("ACHIEVEMENT_ID_50_RUNS", 100);
        }

        if (botCount >= 100)
        {
            SocialManager.Instance.ReportAchievement("ACHIEVEMENT_ID_100_RUNS", 100);
        }

        bool adAvailable = false;

        if (AdManager.Instance != null)
        {
            adAvailable = AdManager.Instance.IsAdAvailable();
        }

        AdButton.GetComponent<Button>().interactable = adAvailable;
        AdButton_daily.GetComponent<Button>().interactable = adAvailable;

        // Outside daily mode, restart is made non-interactable when the player lacks the first
        // upgrade, or needs the start jump, and total gold covers the cost at index 1 of that
        // upgrade's info: no first upgrade, cost 250 and 300 gold disables it.
        if (LocalSaveData.instance.GameMode != LevelState.DailyChallenge)
        {
            bool firstupgrade = player.Charac.HasFirstUpgrade();
            int coutfirstupgrade = player.Charac.GetUpgradesInfo(UpgradeButtonType.FUEL_TANKER)[1].Cost;

            if (!firstupgrade && totalgold >= coutfirstupgrade)
            {
                RestartBtn.GetComponent<Button>().interactable = false;
            }

            bool startJump = player.Charac.NeedStartJump();
            int costStartJump = player.Charac.GetUpgradesInfo(UpgradeButtonType.STARTJUMP)[1].Cost;

            if (startJump && totalgold >= costStartJump)
            {
                RestartBtn.GetComponent<Button>().interactable = false;
            }
        }
        else
        {
            ShopButton.GetComponent<Button>().interactable = false;
        }
    }

    IEnumerator AnimationRoutine(Player player, int run, int goldRun, int totalgold)
    {
        // Story progression is read before it may be advanced to 2 below, so PlayChallengeReport
        // still gets 1 on that run and does not open the challenge panel by itself.
        int previousProgression = ObscuredPrefs.GetInt("StoryProgression");
        int botCount = ObscuredPrefs.GetInt("BotCount");

        if (botCount == 1)
        {
            DeathReason.text = "TUTO_UPGRADE";
        }

        ShopButton.transform.parent.gameObject.SetActive(true);

        // At progression 1 the view fades in early with the tutorial tip; after 0.3 s progression
        // is saved as 2 and the routine waits for a click, or skips the wait if no TutoCanvas was
        // found.
        if (previousProgression == 1)
        {
            TweenAlpha.AddTween(gameObject, 0, 1, 0.2f);
            TutoCanvas tutoCanvas = null;
            if (GameObject.FindGameObjectWithTag("TutoCanvas") != null)
            {
                tutoCanvas = GameObject.FindGameObjectWithTag("TutoCanvas").GetComponent<TutoCanvas>();
                tutoCanvas.Tips.text = "TUTO_FIN_ASTEROID";
                tutoCanvas.Appears(true, true);
            }
            yield return new WaitForSecondsRealtime(0.3f);
            SaveManager.SetInt("StoryProgression", 2);

            // The loop ends on a press caught by the while check, or after a frame in which the
            // button is held, which also hides the tip.
            while (!Input.GetMouseButtonDown(0) && tutoCanvas != null)
            {
                yield return new WaitForEndOfFrame();
                if (Input.GetMouseButton(0))
                {
                    if (tutoCanvas.gameObject != null)
                    {
                        tutoCanvas.gameObject.SetActive(false);
                    }
                    break;
                }
            }

            // Clears the skip set by the dismissing click so the reports below play normally.
            m_skiped = false;

            TweenScale.AddTween(TutoFuel, Vector3.one, Vector3.zero, 0.2f, TweenTools.GetBumpOutFrames());

            yield return new WaitForSecondsRealtime(0.3f);
        }

        if (LocalSaveData.instance.GameMode != LevelState.DailyChallenge)
        {
            yield return PlayChallengeReport(previousProgression);
            yield return PlayLootReport(player);
        }

        float scaleDecay = 1;

        if (PlanetTools.IsIphoneX())
        {
            scaleDecay = 0.9f;
        }

        TweenScale.AddTween(PanelRoot, Vector3.zero, Vector3.one * scaleDecay, 0.2f, TweenTools.GetBumpFrames());
        TweenAlpha.AddTween(gameObject, 0, 1, 0.2f);

        MeterProgression.text = string.Empty;

        DeathRoot.transform.localScale = Vector3.zero;
        DeathRoot.GetComponent<CanvasGroup>().alpha = 0;
        DeathReason.color = new Color(1, 1, 1, 1);

        // Distance counts up only after the first run, in 30 steps of 1/60 s scaled time: run 1000
        // shows 0, 33, 66 ... 966 through integer division, and the exact value is set afterwards
        // even if a click breaks the loop.
        if (botCount > 1)
        {
            FMOD.Studio.EventInstance xpSound = FMODUnity.RuntimeManager.CreateInstance("event:/SD/UI/SFX_UI_Count_Lp_01");
            xpSound.start();

            for (int i = 0; i < 30; ++i)
            {
                MeterProgression.text = PlanetTools.GetReadableInt(i * run / 30) + " m";

                if (m_skiped)
                {
                    break;
                }

                yield return new WaitForSeconds(1.0f / 60.0f);
            }

            xpSound.stop(FMOD.Studio.STOP_MODE.ALLOWFADEOUT);
            xpSound.release();
            MeterProgression.text = PlanetTools.GetReadableInt(run) + " m";
        }
        else
        {
            // First run: no distance is shown, and a new record below copies this dash into the
            // best text.
            MeterProgression.text = "-";
            BestMeterText.text = "-";
        }

        yield return new WaitForSecondsRealtime(0.2f);

        // On a record the best text copies the formatted distance, and the 0.5 s pause is skipped
        // after a click.
        if (run > m_bestRun)
        {
            BestRun.SetActive(true);
            FXBestDistance.Play();

            BestMeterText.text = MeterProgression.text;
            BestFixText.text = "新记录";

            FMODUnity.RuntimeManager.PlayOneShot("event:/SD/UI/SFX_UI_NewBestScore_01");

            if (!m_skiped)
            {
                yield return new WaitForSecondsRealtime(0.5f);
            }
        }

        // Counts earned gold up like the distance. With the gold boost the total shows current
        // gold minus the run's gold, for example 1240 minus 120 shows 1120, before the boost step
        // shows totalgold.
        if (goldRun > 0)
        {
            FMOD.Studio.EventInstance coinSound = FMODUnity.RuntimeManager.CreateInstance("event:/SD/UI/SFX_UI_Count_Lp_01");
            coinSound.start();

            for (int i = 0; i < 30; ++i)
            {
                coinRunText.text = PlanetTools.GetReadableInt(i * goldRun / 30);

                if (m_skiped)
                {
                    break;
                }
                yield return new WaitForSeconds(1.0f / 60.0f);
            }
            coinSound.stop(FMOD.Studio.STOP_MODE.IMMEDIATE);
            coinSound.release();
            coinRunText.text = PlanetTools.GetReadableInt(goldRun);

            int playerGold = player.Charac.CurrentGold - ((PurchaseSaver.HasGoldBoot()) ? goldRun : 0);
            CoinTotalText.text = PlanetTools.GetReadableInt(playerGold);

            if (!m_skiped)
            {
                yield return new WaitForSeconds(0.25f);
            }
        }

        // With the gold boost, after the multiplier feedback, run gold counts from goldRun to
        // double it: 120 shows 120, 124 ... 236, then 240.
        if (PurchaseSaver.HasGoldBoot())
        {
            FMODUnity.RuntimeManager.PlayOneShot("event:/SD/UI/SFX_UI_CosmoPoule_01");

            yield return multiplierFeedback.PlayAnimation();

            FMOD.Studio.EventInstance coinSound = FMODUnity.RuntimeManager.CreateInstance("event:/SD/UI/SFX_UI_Count_Lp_01");
            coinSound.start();

            for (int i = 0; i < 30; ++i)
            {
                coinRunText.text = PlanetTools.GetReadableInt(goldRun + i * goldRun / 30);

                if (m_skiped)
                {
                    break;
                }
                yield return new WaitForSeconds(1.0f / 60.0f);
            }

            coinSound.stop(FMOD.Studio.STOP_MODE.IMMEDIATE);
            coinSound.release();
            coinRunText.text = PlanetTools.GetReadableInt(goldRun * 2);
            CoinTotalText.text = PlanetTools.GetReadableInt((totalgold));
        }

        yield return DeathTipsRoutine();
        yield return ShowButtonRoutine();

        RatePopup();
    }

    /// <summary>
    /// Shows the daily panel instead of the endless one; unlike PlayGameOverAnimation, it sets no
    /// restart or shop state and only the daily ad button's interactability.
    /// </summary>
    public void PlayGameOverAnimation_Daily(LevelControler world, int goldRun, int totalgold, string deathreason, Player player, int collectibleCount, bool win)
    {
        SuccesGroup.alpha = 0;

        MidText.text = (collectibleCount / 2).ToString();
        FullText.text = collectibleCount.ToString();

        PanelRoot.SetActive(false);
        PanelRoot_Daily.SetActive(true);

        m_inAnimation = true;

        coinRunText_Daily.text = "0";
        CoinTotalText_Daily.text = (totalgold - goldRun).ToString();

        if (deathreason == null)
        {
            DeathReason_Daily.text = ". . .";
        }
        else
        {
            DeathReason_Daily.text = deathreason;
        }

        StartCoroutine(AnimationRoutine_daily(player, goldRun, totalgold, collectibleCount, win));

        int botCount = ObscuredPrefs.GetInt("BotCount", 0);

        bool adAvailable = false;

        if (AdManager.Instance != null)
        {
            adAvailable = AdManager.Instance.IsAdAvailable();
        }

        AdButton_daily.GetComponent<Button>().interactable = adAvailable;
    }

    IEnumerator AnimationRoutine_daily(Player player, int goldRun, int totalgold, int collectibleCount, bool win)
    {
        int botCount = ObscuredPrefs.GetInt("BotCount");

        if (botCount == 1)
        {
            DeathReason_Daily.text = "TUTO_UPGRADE";
        }

        float scaleDecay = 1;

        if (PlanetTools.IsIphoneX())
        {
            scaleDecay = 0.9f;
        }

        TweenScale.AddTween(PanelRoot_Daily, Vector3.zero, Vector3.one * scaleDecay, 0.2f, TweenTools.GetBumpFrames());
        TweenAlpha.AddTween(gameObject, 0, 1, 0.2f);

        DeathRoot_Daily.transform.localScale = Vector3.zero;
        DeathRoot_Daily.GetComponent<CanvasGroup>().alpha = 0;
        DeathReason_Daily.color = new Color(1, 1, 1, 1);

        if (goldRun > 0)
        {
            FMOD.Studio.EventInstance coinSound = FMODUnity.RuntimeManager.CreateInstance("event:/SD/UI/SFX_UI_Count_Lp_01");
            coinSound.start();

            for (int i = 0; i < 30; ++i)
            {
                coinRunText_Daily.text = PlanetTools.GetReadableInt(i * goldRun / 30);

                if (m_skiped)
                {
                    break;
                }

                yield return new WaitForSeconds(1.0f / 60.0f);
            }
            coinSound.stop(FMOD.Studio.STOP_MODE.IMMEDIATE);
            coinSound.release();
            coinRunText_Daily.text = PlanetTools.GetReadableInt(goldRun);
            CoinTotalText_Daily.text = PlanetTools.GetReadableInt((totalgold));

            if (!m_skiped)
            {
                yield return new WaitForSeconds(0.25f);
            }
        }

        // Clears any skip from the coin count so the star and gauge sequence plays in full unless
        // clicked again.
        m_skiped = false;

        // On a win the first star appears at once; the second and third depend on collectibles
        // gathered against collectibleCount.
        if (win)
        {
            yield return new WaitForSeconds(0.5f);

            Stars[0].SetActive(true);

            TweenAlpha.AddTween(SuccesGroup.gameObject, 0, 1, 0.2f);

            FMOD.Studio.EventInstance boltSound = FMODUnity.RuntimeManager.CreateInstance("event:/SD/UI/SFX_UI_Count_Lp_01");
            boltSound.start();

            // Share of collectibles gathered, for example 6 of 8 gives 0.75, which sets the
            // gauge's final width.
            float collectibleRatio = (float)player.DailyCollectibleCount / collectibleCount;

            for (int i = 0; i < 30; ++i)
            {
                boulonText_Daily.text = PlanetTools.GetReadableInt(i * player.DailyCollectibleCount / 30);

                // The gauge reaches 29/30 of its target width in the loop; the exact width is set
                // after it.
                ProgressGauge.sizeDelta = new Vector2(collectibleRatio * m_defaultProgressGauge.x * i / 30.0f, m_defaultProgressGauge.y);

                // Lights the second star as the running count passes half: with 6 of 8, (int)(i /
                // 30 * 6) reaches 4 at step 20.
                if ((int)((i / 30.0f) * player.DailyCollectibleCount) >= collectibleCount / 2)
                {
                    Stars[1].SetActive(true);
                }

                if (m_skiped)
                {
                    break;
                }

                yield return new WaitForSeconds(1.0f / 60.0f);
            }
            boltSound.stop(FMOD.Studio.STOP_MODE.IMMEDIATE);
            boltSound.release();

            // Stars are settled from the final count so a skipped loop still shows them: 6 of 8
            // gives the second star but not the third, and with 7 needed half is 3.
            if (player.DailyCollectibleCount >= collectibleCount / 2)
            {
                Stars[1].SetActive(true);
            }

            if (player.DailyCollectibleCount >= collectibleCount)
            {
                Stars[2].SetActive(true);
            }

            boulonText_Daily.text = PlanetTools.GetReadableInt(player.DailyCollectibleCount);
            ProgressGauge.sizeDelta = new Vector2(m_defaultProgressGauge.x * ((float)player.DailyCollectibleCount / collectibleCount), m_defaultProgressGauge.y);

            yield return new WaitForSeconds(0.5f);

            // A skin from the calendar is unlocked and shown on a card; CardLocker stops raycasts
            // during the reveal, and the routine waits until the card is inactive or destroyed, as
            // OnCloseCard does after 0.3 s, before removing the locker.
            Skin UnlockedSkin = Calendar.GetUnlockedSkin();

            if (UnlockedSkin != null)
            {
                PurchaseSaver.UnlockSkin(UnlockedSkin.ProductName);
                CardLocker.raycastTarget = false;
                yield return new WaitForSecondsRealtime(0.3f);
                SkinVisual.sprite = UnlockedSkin.IdlePSprite[0];
                EyeSkinCard.color = UnlockedSkin.EyeColor;

                Card.Initialise(0);
                CardRoot.SetActive(true);

                CardTitle.text = TranslationBase.Instance.GetTranslationFor("NEW_SKIN");
                Card.Reveal(true);
                yield return new WaitForSecondsRealtime(0.5f);

                CardLocker.raycastTarget = true;
                while (Card != null && Card.gameObject.activeInHierarchy)
                {
                    yield return new WaitForEndOfFrame();
                }
                Destroy(CardLocker.gameObject);
            }
        }
        else
        {
            yield return DeathTipsRoutine();
        }

        yield return ShowButtonRoutine();
    }

    public void OnCloseCard()
    {
        // Resets the card and destroys it 0.3 s later, which ends the daily routine's wait for the
        // card.
        Card.Reset();

        Destroy(Card.gameObject, 0.3f);
    }

    IEnumerator PlayLootReport(Player player)
    {
        // HasLootbox returns a count; the panel opens only when it is above zero, and the wait
        // below ends at once if the panel is not active.
        if (player.RunInformation.HasLootbox() > 0)
        {
            m_lootPanel.SetBoxCount(player.RunInformation.HasLootbox());
            m_lootPanel.Open(true);
        }

        while (m_lootPanel != null && m_lootPanel.isActiveAndEnabled)
        {
            yield return new WaitForEndOfFrame();
            // Skip is cleared every frame while the panel is open, so clicks made on it never
            // carry into the score animation.
            m_skiped = false;
        }
    }

    IEnumerator PlayChallengeReport(int previousProgression)
    {
        // Above progression 2 the challenge panel opens without its close button and collects
        // after 0.35 s; the routine then waits until it is closed, disabled or destroyed.
        Challenge.ChallengeRoot.RebuildCards(true);

        if (previousProgression > 2)
        {
            Challenge.CloseBtn.SetActive(false);
            Challenge.Open(false);
            yield return new WaitForSecondsRealtime(0.35f);
            Challenge.OnChallengeCollect();
        }

        while (Challenge != null && Challenge.isActiveAndEnabled && Challenge.IsClosed == false)
        {
            yield return new WaitForEndOfFrame();
        }

        m_skiped = false;
    }

    void RatePopup()
    {
        // The rating scene loads additively on top only if the player has not rated and the popup
        // is not already open.
        if (!SaveManager.HasRated() && !CosmoRateUsPopup.IsOpen)
        {
            SceneManager.LoadScene("RateUs", LoadSceneMode.Additive);
        }
    }

    public void Update()
    {
        if (m_inAnimation)
        {
            if (Input.GetMouseButtonDown(0))
            {
                m_skiped = true;
            }
        }
    }

    IEnumerator ShowButtonRoutine()
    {
        // A curve from 0 to 1 over time 0 to 1; each button scales with it from three times its
        // size down to normal.
        List<Keyframe> frames = new List<Keyframe>()
            {
                new Keyframe(0, 0, 0f, 1f),
                new Keyframe(1, 1, 0, 1f)
            };

        // Daily mode reveals only restart and ad, 0.25 s apart unless skipped, and stops;
        // otherwise shop, restart and ad appear in turn.
        if (LocalSaveData.instance.GameMode == LevelState.DailyChallenge)
        {
            FMODUnity.RuntimeManager.PlayOneShot("event:/SD/UI/SFX_UI_Button_Apparition_01");

            TweenScale.AddTween(RestartBtn_daily.gameObject, Vector3.one * 3, Vector3.one, 0.2f, frames.ToArray());
            RestartBtn_daily.gameObject.SetActive(true);
            if (!m_skiped)
            {
                yield return new WaitForSecondsRealtime(0.25f);
            }

            AdButton_daily.gameObject.SetActive(true);
            TweenScale.AddTween(AdButton_daily.gameObject, Vector3.one * 3, Vector3.one, 0.2f, frames.ToArray());
            FMODUnity.RuntimeManager.PlayOneShot("event:/SD/UI/SFX_UI_Button_Apparition_01");
            yield break;
        }

        FMODUnity.RuntimeManager.PlayOneShot("event:/SD/UI/SFX_UI_Button_Apparition_01");
        ShopButton.gameObject.SetActive(true);

        TweenScale.AddTween(ShopButton.gameObject, Vector3.one * 3, Vector3.one, 0.2f, frames.ToArray());
        if (!m_skiped)
        {
            yield return new WaitForSecondsRealtime(0.25f);
        }

        FMODUnity.RuntimeManager.PlayOneShot("event:/SD/UI/SFX_UI_Button_Apparition_01");

        TweenScale.AddTween(RestartBtn.gameObject, Vector3.one * 3, Vector3.one, 0.2f, frames.ToArray());
        RestartBtn.gameObject.SetActive(true);

        if (!m_skiped)
        {
            yield return new WaitForSecondsRealtime(0.25f);
        }

        AdButton.gameObject.SetActive(true);
        TweenScale.AddTween(AdButton.gameObject, Vector3.one * 3, Vector3.one, 0.2f, frames.ToArray());
        FMODUnity.RuntimeManager.PlayOneShot("event:/SD/UI/SFX_UI_Button_Apparition_01");
    }

    IEnumerator DeathTipsRoutine()
    {
        // Waits 0.3 s, then tweens the mode's death panel in, activating DeathRoot_Daily first; a
        // 0.75 s pause follows unless skipped.
        if (!m_skiped)
        {
            yield return new WaitForSecondsRealtime(0.3f);
        }

        FMODUnity.RuntimeManager.PlayOneShot("event:/SD/UI/SFX_UI_TutoBox_On_01");

        if (LocalSaveData.instance.GameMode != LevelState.DailyChallenge)
        {
            TweenScale.AddTween(DeathRoot, Vector3.one * 0, Vector3.one, 0.2f, TweenTools.GetBumpFrames());
            TweenAlpha.AddTween(DeathRoot.gameObject, 0, 1, 0.2f);
        }
        else
        {
            DeathRoot_Daily.SetActive(true);
            TweenScale.AddTween(DeathRoot_Daily, Vector3.one * 0, Vector3.one, 0.2f, TweenTools.GetBumpFrames());
            TweenAlpha.AddTween(DeathRoot_Daily.gameObject, 0, 1, 0.2f);
        }

        if (!m_skiped)
        {
            yield return new WaitForSeconds(0.75f);
        }
    }
}
