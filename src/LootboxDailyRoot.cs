/*
 * Drives the daily lootbox button. Update shows a mm:ss countdown to the next box time, then
 * switches to a ready sprite and scale animation once that time passes. A click first forces a
 * time-cheat check, and only a clean result opens a loot panel. OpenRoutine then hides the start
 * panel and stores a next time 30 minutes ahead once the box is opened. It waits for the panel to
 * close, restores the start panel and calls OnOpenLootbox.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using CodeStage.AntiCheat.ObscuredTypes;
using CodeStage.AntiCheat.Detectors;

public class LootboxDailyRoot : MonoBehaviour
{
    public GameObject Root;

    [Header("Loot")]
    public LootboxPanel LootPanelPrefab;
    public Text Chrono;
    public Transform ChronoPosition;
    public System.Action<Player> OnOpenLootbox;
    public Popup popupPrefab;
    public ToShopButton ShopButton;
    public GameObject StartPanel;

    public GameObject Cartouche;
    public TweenScale Animation;

    [Header("Sprite")]
    public Sprite DefaultSprite;
    public Sprite ReadySprite;
    public Image Visual;

    private bool m_ready = false;

    private bool m_collecting = false;
    private LootboxPanel m_lootPanel;

    private Player m_player;
    private DateTime m_nextdaily;

    public void Initialise(Player player)
    {
        this.Chrono.text = string.Empty;

        // The whole button stays hidden until story progression reaches 1.
        if (ObscuredPrefs.GetInt("StoryProgression", 0) < 1)
            this.Root.SetActive(false);

        this.m_player   = player;

		// With no saved value, the default is the current time, so the box is ready on first
		// launch.
		this.m_nextdaily= DateTime.Parse(ObscuredPrefs.GetString("lootDaily", DateTime.Now.ToString()));

        this.Animation.enabled = false;
	}

    public void OnClic()
    {
        // Ignores clicks while a check is already running; m_collecting blanks the countdown
        // display until the callback arrives.
        if (!TimeCheatingDetector.Instance.IsCheckingForCheat)
        {
            m_collecting = true;
            var tween = TweenAlpha.AddTween(this.Chrono.gameObject, 0f, 1f, 0.75f);
            tween.DestroyOnFinish = false;
            tween.Loop = true;

            // The second delegate calls the callback with true, so that outcome is handled exactly
            // like detected cheating.
            TimeCheatingDetector.Instance.ForceCheck(TimeCheatingCallBack, delegate { TimeCheatingCallBack(true); });
        }
    }

    private void TimeCheatingCallBack(bool cheating)
    {
        m_collecting = false;
        Destroy(Chrono.GetComponent<TweenAlpha>());
        Chrono.color = new Color(1, 1, 1, 1);
        if (cheating)
        {
            Popup p = Instantiate(popupPrefab);
            p.MessageLabel.text = TranslationBase.Instance.GetTranslationFor("NO_LOOT_AVAILABLE");
            p.Open();
            p.SetAdMode(PopupStyle.SINGLE_BUTTON);
        }
        else
        {
            GetLootBox();
        }
    }

    private void GetLootBox()
    {
        // If the cooldown has not expired, nothing opens and no message is shown.
        if (m_nextdaily < DateTime.Now)
        {
            this.m_lootPanel    = Instantiate(LootPanelPrefab);
            this.m_lootPanel.Initialise(this.m_player);
            this.m_lootPanel.Open(true);

            // The coroutine is owned by the player, so its lifetime follows that object rather
            // than this one.
            m_player.StartCoroutine(OpenRoutine());
        }
    }

    private IEnumerator OpenRoutine()
    {
        TweenAlpha.AddTween(StartPanel, 1, 0, 0.2f).UnscaledTime = true;
        yield return new WaitForSecondsRealtime(0.2f);
        StartPanel.SetActive(false);

        while (this.m_lootPanel.BoxClosed())
        {
            yield return new WaitForEndOfFrame();
        }
		// The new time is stored only after BoxClosed turns false.
		m_nextdaily = System.DateTime.Now.AddMinutes(30.0);
		SaveManager.SetString("lootDaily", m_nextdaily.ToString());

        while (this.m_lootPanel != null && this.m_lootPanel.isActiveAndEnabled)
        {
            yield return new WaitForEndOfFrame();
        }

        StartPanel.SetActive(true);
        TweenAlpha.AddTween(StartPanel, 0, 1, 0.2f).UnscaledTime = true;

        this.ShopButton.NeedShowPastille(m_player.Charac.HasFirstUpgrade());
       
        m_player.LoadCharac();

        // OnOpenLootbox must be assigned before a box opens, since it is invoked without a null
        // check.
        OnOpenLootbox(this.m_player);
    }

    public void Update()
    {
        Cartouche.SetActive(m_nextdaily > DateTime.Now);

        if (m_collecting)
        {
            Chrono.text = string.Empty;
			if (m_ready)
            {
                SetReady(false);
            }
			Visual.sprite = DefaultSprite;
			Visual.transform.localScale = Vector3.one;
			return;
        }

        if (m_nextdaily > DateTime.Now)
        {
            TimeSpan diff  = m_nextdaily - DateTime.Now;
            // Minutes and Seconds are components, so hours are dropped; with 12 min 5 s left, this
            // shows 12:05.
            Chrono.text     = string.Format("{0:d2}:{1:d2}", diff.Minutes, diff.Seconds);

			Visual.sprite = DefaultSprite;
			Visual.transform.localScale = Vector3.one;
            if (m_ready)
            {
                SetReady(false);
            }
        }
        else
        {
            // The m_ready check makes SetReady run only when the state changes, not on every
            // frame.
            if (!m_ready)
            {
                SetReady(true);
            }
            Chrono.text     = string.Empty;
            Visual.sprite = ReadySprite;
        }
    }

    public void SetReady(bool ready)
    {
        m_ready             = ready;
        this.Animation.enabled = ready;
    }
}
