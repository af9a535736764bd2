/*
 * Runs a promotion purchase popup. Awake hides the fader and panel and adjusts text autosize for
 * some languages. Open fills the texts from PromoManager's current promotion and tweens the popup
 * in. OnPopupValidate buys the matching product through Purchaser. A completed purchase runs
 * OnBuyCallback, which tells PromoManager and closes. Close tweens out, then deactivates the
 * object after a realtime delay so the fade can finish first.
 */
using UnityEngine;
using UnityEngine.UI;
using FMODUnity;
using System;

public class CosmoPromoPopup : MonoBehaviour
{
    /// <summary>
    /// Placeholder prices; FillInformation leaves both texts unchanged when Purchaser.instance is
    /// null, so these dashes stay.
    /// </summary>
    public void SetDefault()
    {
        OldPrice.text = "-";
        NewPrice.text = "-";
    }

    public Image Fader;
    public GameObject Panel;

    [Header("PanelReference")]

    public ShopRoot ShopPanel;
    public SkinPanel SkinPanel;
    [Header("referenceRoot")]
    public GameObject PromoRoot;
    public Image ItemVisual;
    public Text promoChrono;
    public Text OldPrice;
    public Text NewPrice;

    public Text Title;
    public Text Desc;
    private float m_jamerTimer;

    private CanvasGroup m_group;

    private bool AdMode;

    public void Awake()
    {
        Fader.gameObject.SetActive(false);
        Fader.color = new Color(0, 0, 0, 0f);
        // Starts collapsed and transparent so Open can scale it up from zero with a bump and fade
        // it to full alpha.
        Panel.transform.localScale = Vector3.zero;

        m_group = Panel.GetComponent<CanvasGroup>();
        m_group.alpha = 0;

        // Renders the canvas through the UI camera of the CameraRoot found in the scene.
        GetComponent<Canvas>().worldCamera = FindObjectOfType<CameraRoot>().uiCamera;

        string language = TranslationBase.LanguageCode();

        // For these language codes, compared without case, the title autosize range becomes 30–40
        // and the description range becomes 20–25.
        if (String.Equals(language, "JP", StringComparison.OrdinalIgnoreCase)
            || String.Equals(language, "ZH-CN", StringComparison.OrdinalIgnoreCase)
            || String.Equals(language, "ZH-TW", StringComparison.OrdinalIgnoreCase)
            || String.Equals(language, "RU", StringComparison.OrdinalIgnoreCase)
            || String.Equals(language, "KO", StringComparison.OrdinalIgnoreCase)
            || String.Equals(language, "AR", StringComparison.OrdinalIgnoreCase))
        {
            Title.resizeTextMinSize = 30;
            Title.resizeTextMaxSize = 40;

            Desc.resizeTextMinSize = 20;
            Desc.resizeTextMaxSize = 25;
        }
    }

    private bool m_isOpen;

    public void Open()
    {
        //open fader
        FillInformation(PromoManager.instance.GetCurentPromotion());

        gameObject.SetActive(true);
        m_isOpen = true;

        Fader.gameObject.SetActive(true);
        // The fader stops at half alpha to dim what is behind, while the panel goes to full alpha;
        // every tween here is flagged UnscaledTime, matching the realtime wait in DisableDelay.
        TweenAlpha.AddTween(Fader.gameObject, 0, 0.5f, 0.1f).UnscaledTime = true;
        TweenAlpha.AddTween(Panel.gameObject, 0, 1f, 0.1f).UnscaledTime = true;
        TweenScale.AddTween(Panel, Vector3.zero, Vector3.one, 0.1f, TweenTools.GetBumpFrames()).UnscaledTime = true;
    }

    public void FillInformation(Promotion promo)
    {
        ItemVisual.sprite = promo.Visual;
        Title.text = TranslationBase.Instance.GetTranslationFor(promo.Title);

        // A null or empty description clears the text instead of looking up a translation.
        if (!string.IsNullOrEmpty(promo.Desc))
        {
            Desc.text = TranslationBase.Instance.GetTranslationFor(promo.Desc);
        }
        else
        {
            Desc.text = string.Empty;
        }
        if (Purchaser.instance != null)
        {
            // The starter pack shows its own price as the new one and the summed float prices of
            // three separate products as the old one. The old text reuses the pack's formatted
            // string and swaps out its numeric part. For example, if the text contains 4,99 and
            // the float 4.99 becomes 4,99 after the dot is turned into a comma, that substring is
            // replaced by the sum and any surrounding currency text stays.
            if (string.Equals(promo.Product, "com.pelnerix.cosmobot.starterpack"))
            {
                NewPrice.text = Purchaser.instance.GetPricefor(promo.Product);
                float separatePrices = 0;
                separatePrices += Purchaser.instance.GetfloatPricefor(Purchaser.s_adCleaner);
                separatePrices += Purchaser.instance.GetfloatPricefor(Purchaser.s_skinAstrobot);
                separatePrices += Purchaser.instance.GetfloatPricefor(Purchaser.s_skinLicornobot);

                OldPrice.text = NewPrice.text.Replace(Purchaser.instance.GetfloatPricefor(promo.Product).ToString().Replace(".", ","), separatePrices.ToString());
            }
            else
            {
                // Other promotions show the regular product price as old and the price of the
                // product whose id adds the suffix promo as new.
                OldPrice.text = Purchaser.instance.GetPricefor(promo.Product);
                NewPrice.text = Purchaser.instance.GetPricefor(promo.Product + "promo");
            }
        }
    }

    public void Close()
    {
        TweenAlpha.AddTween(Fader.gameObject, 0.5f, 0, 0.1f).UnscaledTime = true;
        TweenAlpha.AddTween(Panel.gameObject, 1f, 0, 0.1f).UnscaledTime = true;
        TweenScale.AddTween(Panel, Vector3.one, Vector3.zero, 0.1f).UnscaledTime = true;

        // Waits 0.2 s of real time, twice the 0.1 s tweens, so the close animation plays out
        // before the object is deactivated.
        StartCoroutine(DisableDelay(0.2f));
    }

    private System.Collections.IEnumerator DisableDelay(float delay)
    {
        yield return new WaitForSecondsRealtime(delay);
        gameObject.SetActive(false);
    }

    public void OnPopupValidate()
    {
        string package = PromoManager.instance.GetCurentPromotion().Product;
        string id = PromoManager.instance.GetCurentPromotion().Product;
        // Every product except Purchaser.s_starterPack is bought under its id plus the suffix
        // promo, the same id whose price FillInformation shows as new.
        if (!string.Equals(id, Purchaser.s_starterPack))
        {
            id += "promo";
        }
        
        // The completion callback is set before the purchase starts so it is in place when the
        // purchase completes. This assignment replaces any earlier callback.
        Purchaser.instance.OnPurchaseCompleteAction = OnBuyCallback;
        Purchaser.instance.BuyProductID(id);
    }

    private void OnBuyCallback()
    {
        PromoManager.instance.OnBuy();
        Close();
    }

    public void OnCancel()
    {
        Close();
    }
}
