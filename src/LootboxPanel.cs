/*
 * Drives a lootbox panel through open, reveal and close animations and counts how many boxes
 * remain to show. Initialise hides the panel and Open shows it. The first valid click asks through
 * a Popup whether to watch an ad; confirming, or refusing a box that is not forced, fires the
 * Reveal trigger, while refusing a forced ad closes at once. RevealEnd hands the reveal to
 * LootboxUI, and once its cards finish a click closes the box. OnClose then either destroys the
 * panel or resets the cards and opens the next box.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class LootboxPanel : MonoBehaviour
{
    public LootboxUI Lootbox;
    public Popup popupPrefab;

    public Image bg;

    [HideInInspector] public bool forceAd = false;

    Player m_player;
    bool m_clicable = false;
    Animator m_animator;
    /// <summary>
    /// Number of boxes still to show; Close decrements it, and OnClose destroys the panel once it
    /// reaches zero or below.
    /// </summary>
    int m_boxCount = 1;
    /// <summary>
    /// Set once the ad question has been answered either way, after which clicks reveal directly
    /// without a popup; Initialise and Lootbox.Reset leave it untouched.
    /// </summary>
    private bool m_hasWatchAd;

    public void Initialise(Player player)
    {
        m_boxCount = 1;
        m_player = player;
        Lootbox.Initialise();
        m_animator = GetComponent<Animator>();
        gameObject.SetActive(false);
        GetComponent<Canvas>().worldCamera = FindObjectOfType<CameraRoot>().uiCamera;
    }

    public void Open(bool fade)
    {
        m_clicable = false;
        gameObject.SetActive(true);
        m_animator.SetTrigger("Open");

        FMODUnity.RuntimeManager.PlayOneShot("event:/SD/UI/SFX_UI_LootBox_Apparition_01");

        if (fade)
        {
            TweenAlpha.AddTween(this.gameObject, 0.0f, 1.0f, 0.25f);
        }
    }

    public void SetClicable()
    {
        m_clicable = true;
    }

    public void OnClic()
    {
        if (m_clicable)
        {
            if(m_hasWatchAd)
            {
                 OnRevealConfirm();
            }
            else
            {
                Popup pop = Instantiate(popupPrefab);

                string message = string.Empty;
                // The message key depends on whether ads have been removed and whether this box
                // requires the ad; forceAd selects the keys without FREE.
                if (!PurchaseSaver.HasAdCleaner())
                    message = TranslationBase.Instance.GetTranslationFor(!forceAd ? "LOOTBOX_OPENFREE" : "LOOTBOX_OPEN");
                else
                    message = TranslationBase.Instance.GetTranslationFor(!forceAd ? "LOOTBOX_OPENFREE_NOPUB" : "LOOTBOX_OPEN_NOPUB");

                pop.MessageLabel.text = message;
                pop.ValidateAction = OnRevealConfirm;
                pop.CancelAction = OnRevealCanceled;
                pop.Open();
                pop.SetAdMode(PopupStyle.AD);
            }

            // Cleared so later clicks are ignored until SetClicable runs again; a click while not
            // clickable closes the box only once the cards have finished.
            m_clicable = false;
        }
        else if (Lootbox.IsOpen())
        {
            Close();
        }
    }

    void Close()
    {
        Lootbox.OnClose();
        m_clicable = false;
        m_boxCount--;

        m_animator.SetTrigger("Close");
    }

    public void OnClose()
    {
        // Example: a free box whose ad was confirmed goes from 1 to 3 in OnRevealConfirm, so
        // closes leave 2 and then 1 and reopen twice, and the third close reaches 0, fading the
        // panel over 0.3s and destroying it after 0.4s.
        if(m_boxCount <= 0)
        {
            Destroy(this.gameObject, 0.4f);
            TweenAlpha.AddTween(this.gameObject, 1.0f, 0.0f, 0.3f);
        }
        else // second box
        {
            Lootbox.Reset();
            Open(false);
        }
    }

    public void OnRevealConfirm()
    {
        // Only the first confirmation of a box that is not forced adds two extra boxes; forced ads
        // and later reveals add none.
        if(!forceAd && !m_hasWatchAd)
        {
            m_boxCount += 2;
        }

        m_clicable = false;
        m_hasWatchAd = true;
        m_animator.SetTrigger("Reveal");

        FMODUnity.RuntimeManager.PlayOneShot("event:/SD/UI/SFX_UI_LootBox_Open_01");

        UnityEngine.Analytics.Analytics.CustomEvent("OnAd", new Dictionary<string, object>
        {
            { "BotCount", ObscuredPrefs.GetInt("BotCount", 0).ToString() },
            { "Accepted", true },
            { "Source", forceAd ? "Level_Lootbox" : "Daily_Lootbox" },
            { "Gold", m_player.Charac.CurrentGold },
            { "level", m_player.Charac.GetBestWave() },
            { "ChallengeSwap", string.Empty}
        });

        Dictionary<string, object> parameters = new Dictionary<string, object>();
        parameters["fb_content_id"] = "OnAd";
        parameters["fb_description"] = "Rewarded Ad accepted";
        parameters["fb_success"] = "true";
        Facebook.Unity.FB.LogAppEvent("ad_accepted", null, parameters);
    }

    public void OnRevealCanceled()
    {
        m_clicable = false;

        m_hasWatchAd = true;

        if (!forceAd)
        {
            
            m_animator.SetTrigger("Reveal");
        }
        else
        {
            // Refusing a forced ad empties the count, so the next OnClose destroys the panel
            // without any reveal.
            m_boxCount = 0;
            Close();
        }

        UnityEngine.Analytics.Analytics.CustomEvent("OnAd", new Dictionary<string, object>
        {
            { "BotCount", ObscuredPrefs.GetInt("BotCount", 0).ToString() },
            { "Accepted", false },
            { "Source", forceAd ? "Level_Lootbox" : "Daily_Lootbox" },
            { "Gold", m_player.Charac.CurrentGold },
            { "level", m_player.Charac.GetBestWave() },
            { "ChallengeSwap", string.Empty}
        });

        Dictionary<string, object> parameters = new Dictionary<string, object>();
        parameters["fb_content_id"] = "OnAd";
        parameters["fb_description"] = "Rewarded Ad accepted";
        parameters["fb_success"] = "false";
        Facebook.Unity.FB.LogAppEvent("ad_accepted", null, parameters);
    }

    public void RevealEnd()
    {
        Lootbox.Reveal(m_player);
    }

    public bool BoxClosed()
    {

        // True until the ad question has been answered, by either confirm or cancel.
        return m_hasWatchAd == false;
    }
    
    public void SetBoxCount(int boxCount)
    {
        m_boxCount = boxCount;
    }
}
