/*
 * Schedules in-game promotions and drives a promo popup and button from them. The current
 * promotion index and its end and next-start times are kept in PlayerPrefs as date strings. On
 * Awake it grants a gift skin before a cutoff date. Then, once the bot count is at least 2 and the
 * purchaser is ready, it either shows the starter pack during its window after first launch or
 * advances the rotation through PromotionOrder via CheckPromotion. RemoveLocker unhides input
 * after one second and enables the button when an unowned promotion is active.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Inspector-editable promotion entry; Duration and StartDelay are in hours, since they feed
/// AddHours.
/// </summary>
[Serializable]
public class Promotion
{
    public int ID;
    public float Duration;
    public float StartDelay;
    public string Product;
    public int GoldBonus;
    public Sprite Visual;
    public string Title;
    public string Desc;
}
public class PromoManager : MonoBehaviour 
{
    private static PromoManager m_instance;
    public static PromoManager instance
    {
        get { return m_instance; }
    }

    public CosmoPromoPopup Popup;
    public CosmoPromoViewButton PromoButton;
    public GameObject ClicLocker;
    public int StarterPackID;

    [Header("Gift")]
    public string GiftProduct;
    public DateTime LimitGiftDate;

    public void Awake()
    {
        LimitGiftDate = new DateTime(2018, 10, 1);
        CheckGiftSkin();

        Popup.SetDefault();
        PromoButton.SetEnable(false);
        StartCoroutine(RemoveLocker());
        m_instance = this;
        // Returns before any scheduling when fewer than 2 bots are recorded or the store isn't
        // initialised, leaving the promotion dates at their defaults and NeedPromoPopup unchanged.
        if (CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt("BotCount", 0) < 2 || Purchaser.instance == null || !Purchaser.instance.IsReady())
            return;
        // A missing key parses back as DateTime.MinValue, which marks a first launch.
        string saveString = PlayerPrefs.GetString("firstTimeDate", DateTime.MinValue.ToString());
        m_firstTimeDate = DateTime.Parse(saveString);
        if (m_firstTimeDate == DateTime.MinValue)
        {
            m_firstTimeDate = DateTime.Now;
            PlayerPrefs.SetString("firstTimeDate", m_firstTimeDate.ToString());
            // On first launch the next rotation promotion starts after the starter-pack window
            // plus the first ordered promotion's start delay; e.g. Duration 48 and StartDelay 24
            // put it 72 hours out.
            DateTime startNextDate = DateTime.Now.AddHours(Promotions[StarterPackID].Duration + Promotions[PromotionOrder[0]].StartDelay);
            DateTime stopDate = DateTime.Now.AddHours(Promotions[StarterPackID].Duration);
            PlayerPrefs.SetString("NextPromotionDate", startNextDate.ToString());
            PlayerPrefs.SetString("PromotionEndDate", stopDate.ToString());
            
        }
        // While still inside the starter-pack window, the starter pack is shown instead of the
        // rotation and the method returns.
        if (DateTime.Now < m_firstTimeDate.AddHours(Promotions[StarterPackID].Duration))
        {
            
            m_curentPromotionID = PlayerPrefs.GetInt("CurentPromotion", -1);
            string promotionEndDateString = PlayerPrefs.GetString("PromotionEndDate", DateTime.MinValue.ToString());
            m_promotionEndDate = DateTime.Parse(promotionEndDateString);
            m_curentPromotionID = StarterPackID;
            FillInformation(Promotions[StarterPackID], m_promotionEndDate);
            if (LocalSaveData.instance.NeedPromoPopup && !PurchaseSaver.HasStarterPack())
            {
                StartCoroutine(OpenPopup());
            }
            // The popup request is consumed whether or not the popup was opened.
            LocalSaveData.instance.NeedPromoPopup = false;
            return;
        }
        
        CheckPromotion();
        if (HasPromotion())
        {
            FillInformation(GetCurentPromotion(), m_promotionEndDate);
        }
        if (LocalSaveData.instance.NeedPromoPopup)
        {
            StartCoroutine(CheckOpenPopup());
        }
        LocalSaveData.instance.NeedPromoPopup = false;
    }
    public void CheckGiftSkin()
    {
        if(DateTime.Now < LimitGiftDate && !PurchaseSaver.HasSkin(GiftProduct))
        {
            PurchaseSaver.UnlockSkin(GiftProduct);
        }
    }
    private void FillInformation(Promotion promo, DateTime endDate)
    {
        Popup.FillInformation(promo);
        PromoButton.FillInformation(promo, endDate);
    }
    private void CheckPromotion()
    {
        m_curentPromotionID = PlayerPrefs.GetInt("CurentPromotion", -1);
        string promotionEndDateString = PlayerPrefs.GetString("PromotionEndDate", DateTime.MinValue.ToString());
        m_promotionEndDate = DateTime.Parse(promotionEndDateString);
        string nextPromotionDateString = PlayerPrefs.GetString("NextPromotionDate", DateTime.MinValue.ToString());
        DateTime nextPromotionDate = DateTime.Parse(nextPromotionDateString);
        // With no stored end date, both the end and next-start dates are set to now plus the
        // Duration of the Promotions entry at the current index.
        if (m_promotionEndDate == DateTime.MinValue)
        {
            nextPromotionDate = DateTime.Now;
            nextPromotionDate = nextPromotionDate.AddHours(Promotions[m_curentPromotionID].Duration);
            PlayerPrefs.SetString("NextPromotionDate", nextPromotionDate.ToString());
            PlayerPrefs.SetString("PromotionEndDate", nextPromotionDate.ToString());
        }
        // Once the next start time has passed, the rotation advances and wraps with modulo; e.g.
        // position 2 of 3 goes to 0. The following start is set to that successor's StartDelay
        // from now.
        if (nextPromotionDate < DateTime.Now)
        {
            m_curentPromotionID = (m_curentPromotionID + 1) % PromotionOrder.Count;
            PlayerPrefs.SetInt("CurentPromotion", m_curentPromotionID);
            m_promotionEndDate = DateTime.Now.AddHours(GetPromoById(PromotionOrder[m_curentPromotionID]).Duration);
            PlayerPrefs.SetString("PromotionEndDate", m_promotionEndDate.ToString());
            PlayerPrefs.SetString("NextPromotionDate", DateTime.Now.AddHours(GetPromoById(PromotionOrder[(m_curentPromotionID + 1) % PromotionOrder.Count]).StartDelay).ToString());
        }
        else if (m_promotionEndDate < DateTime.Now)
        {
            m_curentPromotionID = -1;
        }
    }
    public IEnumerator CheckOpenPopup()
    {
        // Skips the popup when no promotion is active or the player already owns the item.
        if (HasPromotion() && !OwnItem())
        {
            FillInformation(Promotions[PromotionOrder[m_curentPromotionID]], m_promotionEndDate);
            yield return OpenPopup();
        }
        
    }
    public IEnumerator RemoveLocker()
    {
        yield return new WaitForSeconds(1f);
        ClicLocker.SetActive(false);
        if(CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt("BotCount", 0) >= 2
            && HasPromotion() && !OwnItem())
        {
            PromoButton.SetEnable(true);
        }
    }
    bool OwnItem()
    {
        // Known bundle product IDs map to their own ownership checks; any other product is treated
        // as a skin ID.
        switch (GetCurentPromotion().Product)
        {
            case "com.pelnerix.cosmobot.starterpack":
                return PurchaseSaver.HasStarterPack();
            case "com.pelnerix.cosmobot.goldmultiplier":
                return PurchaseSaver.HasGoldBoot();
            case "com.pelnerix.cosmobot.turbolootbox":
                return PurchaseSaver.HasTurboLoot();
            case "com.pelnerix.cosmobot.adcleaner":
                return PurchaseSaver.HasAdCleaner();

            default:
                return PurchaseSaver.HasSkin(GetCurentPromotion().Product);
        }
    }
    private IEnumerator OpenPopup()
    {
        Popup.gameObject.SetActive(true);
        yield return new WaitForSeconds(1f);
        Popup.Open();
    }
    /// <summary>
    /// Linear search by the ID field, not by list index; logs an error and returns null when
    /// nothing matches.
    /// </summary>
    public Promotion GetPromoById(int id)
    {
        foreach (Promotion p in Promotions)
        {
            if (p.ID == id)
            {
                return p;
            }
        }
        Debug.LogError("no promo for Id: " + id);
        return null;
    }
    public bool HasPromotion()
    {
        // Expiry is checked on each call and clears the current index, so later calls also report
        // false.
        if (m_promotionEndDate < DateTime.Now)
        {
            m_curentPromotionID = -1;
        }
        return m_curentPromotionID < PromotionOrder.Count && m_curentPromotionID >= 0;
    }
    public Promotion GetCurentPromotion()
    {
        // During the starter-pack window after first launch, this returns the starter pack
        // regardless of the rotation.
        if (DateTime.Now < m_firstTimeDate.AddHours(Promotions[m_curentPromotionID].Duration))
        {
            return Promotions[StarterPackID];
        }
        if (HasPromotion())
        {
            return GetPromoById(PromotionOrder[m_curentPromotionID]);
        }
        return null;
    }
    public void OnBuy()
    {
        PromoButton.SetEnable(false);
    }

    public List<Promotion> Promotions;
    public List<int> PromotionOrder;
    /// <summary>
    /// A PromotionOrder position in the rotation, or StarterPackID during the starter window; -1
    /// means no promotion.
    /// </summary>
    public int m_curentPromotionID;


    /// <summary>
    /// Assigned only when Awake gets past the bot-count and store checks; otherwise it keeps
    /// DateTime's default.
    /// </summary>
    private DateTime m_firstTimeDate;
    private DateTime m_promotionEndDate;
}
