/*
 * Gameplay overlay that the player object feeds through callbacks. Initialise must run first,
 * since it caches the player and hooks the reactor, gold, lootbox, meteor and item events to the
 * matching widgets. The overlay starts invisible and only fades in and accepts input at
 * OnGameStart. Jump cancel or confirm then disable input again. Mode swaps toggle the fuel,
 * daily-collectible and meter widgets, and a separate countdown path formats and blinks the chrono
 * text.
 */
using UnityEngine;
using UnityEngine.UI;
using CodeStage.AntiCheat.ObscuredTypes;
using System.Collections;

public class PlayerUIRoot : MonoBehaviour
{
    [Header("Reactor")]
    public ReactorUIRoot ReactorRoot;

    [Header("Coin")]
    public Text MoneyLabel;

    [Header("Fuel")]
    public FuelCollectRoot FuelCollectRoot;

    [Header("DailyChallenge")]
    public DailyCollectibleRoot DailyCollectibleRoot;

    [Header("Warning")]
    public GameObject WarningRoot;

    [Header("meter")]
    public MeterCounterUI MeterRoot;

    [Header("Lootbox")]
    public Image Lootbox;

    public ItemConsumeUI ConsumeUi;

    [Header("Perfect")]
    public ParticleSystem[] PerfectParticleSystem;

    [Header("Chrono")]
    [SerializeField] private GameObject m_chronoRoot;
    [SerializeField] private Text m_chronoText;

    [Header("Cancel")]
    public GameObject CancelRoot;

    /// <summary>
    /// Doubles as the stop flag for ChronoBlinkCoroutine: clearing it ends the loop at its next
    /// check.
    /// </summary>
    private bool m_blinking = false;

    private CanvasGroup m_canvasFader;
    private Player m_player;

    public void Initialise(Player player, LevelState state)
    {
        Lootbox.gameObject.SetActive(false);
        WarningRoot.SetActive(false);

        ReactorRoot.Initialise(player);

        m_player = player;

        m_canvasFader = GetComponent<CanvasGroup>();
        // Kept hidden until OnGameStart tweens it to full alpha.
        m_canvasFader.alpha = 0;

        FuelCollectRoot.Initialise(player);

        if (state == LevelState.DailyChallenge)
        {
            FuelCollectRoot.gameObject.SetActive(false);
        }

        DailyCollectibleRoot.Initialise(player);

        // These are plain assignments, so they replace any handler already set on the player
        // rather than adding to it.
        m_player.Reactor.OnFillChange = FillAmoutChange;
        m_player.Reactor.OnConsumeItem = ReactorRoot.OnConsumeItem;
        m_player.RunInformation.OnGoldChange = GoldChange;
        m_player.RunInformation.OnCollectLootbox = CollectLootbox;
        m_player.OnMeteorEnter = OnMeteorEnter;

        DailyCollectibleRoot.gameObject.SetActive(state == LevelState.DailyChallenge);

        player.OnConsumeItem = ConsumeUi.ConsumeItem;

        // The meter only appears once the stored BotCount value is above zero.
        MeterRoot.gameObject.SetActive(ObscuredPrefs.GetInt("BotCount", 0) > 0);

        // Fills the label now instead of waiting for the first OnGoldChange callback.
        GoldChange();

        BuildUI();

    }

    public void OnEnterShip()
    {
        ReactorRoot.EnterShip();
    }

    public void OnSwapMode(LevelState mode)
    {
        DailyCollectibleRoot.gameObject.SetActive(mode == LevelState.DailyChallenge);
        FuelCollectRoot.gameObject.SetActive(mode != LevelState.DailyChallenge);
        MeterRoot.MeterTExt.gameObject.SetActive(mode != LevelState.DailyChallenge);
    }

    public void OnSafeArea()
    {
        ReactorRoot.OnSafeArea();
    }

    public void BuildUI()
    {
        ReactorRoot.BuildUI(false);
        FuelCollectRoot.BuildUI(false);
    }

    public void OnGameStart()
    {
        FuelCollectRoot.SetData(m_player);

        var canv = GetComponent<CanvasGroup>();
        canv.interactable = true;
        canv.blocksRaycasts = true;
        TweenAlpha.AddTween(m_canvasFader.gameObject, 0, 1f, 0.5f).UnscaledTime = true;

        // Below 0.75 the cancel control is made transparent; at 0.75 or above its alpha is left as
        // it was.
        if (m_player.Charac.GetStartJumpData() < 0.75f)
            CancelRoot.GetComponent<CanvasGroup>().alpha = 0f;
    }

    public void OnJumpCancel()
    {
        var canv = GetComponent<CanvasGroup>();
        canv.interactable = false;
        canv.blocksRaycasts = false;
        TweenAlpha.AddTween(m_canvasFader.gameObject, 1f, 0, 0.5f).UnscaledTime = true;
    }

    public void OnJumpConfirm()
    {
        var canv = GetComponent<CanvasGroup>();
        canv.interactable = false;
        canv.blocksRaycasts = false;
        TweenAlpha.AddTween(CancelRoot, CancelRoot.GetComponent<CanvasGroup>().alpha, 0f, 0.5f).UnscaledTime = true;
        // Removal waits for the 0.5 s fade-out to finish.
        Destroy(CancelRoot, 0.5f);
    }

    public void OnCancelJump()
    {
        m_player.OnCancelJump();
    }

    public void GoldChange()
    {
        string txt = string.Empty;

        txt += PlanetTools.GetReadableInt(m_player.RunInformation.GetRunGold());

        MoneyLabel.text = txt;
    }

    public void FillAmoutChange(int currentAmout, int maxAmount)
    {
        ReactorRoot.FillAmoutChange(currentAmout, maxAmount);
    }

    public void CharacChanged()
    {
        m_player.LoadCharac();
        BuildUI();
    }

    public void SetProgressionInformation(int wave, int resolvePattern, float yposition, float currentYPattern, int collectibleCount)
    {
        MeterRoot.SetProgressionInformation(wave, resolvePattern, yposition, currentYPattern, collectibleCount);
    }

    /// <summary>
    /// Warning sequence: 0.1 s fade-in, 1.5 s hold, 0.1 s fade-out, then deactivation after another
    /// 0.15 s. Every step uses unscaled or realtime timing, so it still runs while the time scale
    /// is zero.
    /// </summary>
    private void OnMeteorEnter()
    {
        WarningRoot.SetActive(true);
        WarningRoot.GetComponent<CanvasGroup>().alpha = 0;

        TweenAlpha.AddTween(WarningRoot, 0f, 1f, 0.1f).UnscaledTime = true;
        StartCoroutine(MeteorEnterRoutine());
    }

    private IEnumerator MeteorEnterRoutine()
    {
        yield return new WaitForSecondsRealtime(1.5f);
        TweenAlpha.AddTween(WarningRoot, 1f, 0f, 0.1f).UnscaledTime = true;
        yield return new WaitForSecondsRealtime(0.15f);

        WarningRoot.SetActive(false);
    }

    private void CollectLootbox()
    {
        Lootbox.gameObject.SetActive(true);
    }

    public void PlayPerfect()
    {
        FMODUnity.RuntimeManager.PlayOneShot("event:/SD/Bot/SFX_Bot_Perfect_01");

        for (int i = 0; i < PerfectParticleSystem.Length; i++)
            PerfectParticleSystem[i].Play(false);
    }
    
    /// <summary>
    /// Clearing m_blinking ends any blink loop when it next wakes, before it toggles again, so the
    /// active state set here stands.
    /// </summary>
    public void EnableChrono(bool enable)
    {
        m_blinking = false;
        m_chronoRoot.SetActive(enable);
    }

    /// <summary>
    /// Starts blinking the first time the value reaches zero, then shows seconds:hundredths clamped
    /// at zero. Example: 3.456 rounds to 3.46, giving "03" and "46", so the text reads 03:46; -0.2
    /// shows 00:00.
    /// </summary>
    public void UpdateChrono(float value)
    {
        if (value <= 0f && !m_blinking)
        {
            m_blinking = true;
            StartCoroutine(ChronoBlinkCoroutine());
        }

        value = Mathf.Max(0f, value);
        value = Mathf.Round(value * 100f) / 100f;

        string seconds = Mathf.Floor(value).ToString("00");
        string hundredths = ((value % 1f) * 100f).ToString("00");
        m_chronoText.text = seconds + ":" + hundredths;
    }

    IEnumerator ChronoBlinkCoroutine()
    {
        // This is a scaled-time wait, so blinking pauses while the time scale is zero, unlike the
        // warning routine.
        var wait = new WaitForSeconds(0.15f);

        while (m_blinking)
        {
            m_chronoRoot.SetActive(!m_chronoRoot.activeSelf);
            yield return wait;
        }
    }
    
}
