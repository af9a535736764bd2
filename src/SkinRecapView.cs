/*
 * Preview pane and action button shared by the skin and eye lists. Selecting a cell updates the
 * preview and sets the button to equip, buy with a price, or disabled. `m_onSkinUI`, switched by
 * `OnEyeSelect` and `OnSkinSelected`, decides whether `OnBuy` saves an eye ID or handles the skin.
 * A skin counts as owned when its `ProductName` is empty or a true flag is stored under that name.
 * Unowned, buyable skins go through `Purchaser`, and `OnBuyCallback` equips the skin once the
 * purchase completes.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class SkinRecapView : MonoBehaviour
{
    public Image Skin;
    public Image Eyes;
    public Text BotName;

    [Header("Purchase")]
    public Button BuyButton;
    public TweenScale BuyAnimation;
    public Text PriceLabel;
    public Sprite ButtonEnableSprite;
    public Sprite ButtonDisableSprite;

    public Action OnSkinChangeAction;
    public Action OnEyeChangeAction;

    [HideInInspector]
    public SkinPanelView SkinPanel;

    [HideInInspector]
    public ExpressionPanelView EyePanelView;

    public ParticleController BuyFX;

    private bool m_onSkinUI = true;

    private int m_curentSkinId;
    private Skin m_curentSkin;
    private int m_curentEye;

    public void Awake()
    {
    }

    /// <summary>
    /// Refreshing the list first clears every cell's selected marker; the clicked `SkinUIView` sets
    /// its own marker after this call returns.
    /// </summary>
    public void OnSkinChange(GameObject skinObj)
    {
        SkinPanel.Refresh();
            BuyButton.gameObject.SetActive(true);
            PriceLabel.gameObject.SetActive(true);

        SkinUIView view = skinObj.GetComponent<SkinUIView>();
        Sprite spriteVisual = view.Skin.IdlePSprite[0];
        Skin.sprite = spriteVisual;
        m_curentSkinId = view.Skin.ID;
        m_curentSkin = view.Skin;
        // The name is a fixed prefix plus the ID padded to three digits, so ID 7 shows as "007".
        BotName.text ="皮肤"+ string.Format("{0:D3}", view.Skin.ID);
        Eyes.color = view.Skin.EyeColor;
        // An owned skin gets an enabled button labelled with the "EQUIP" translation.
        if (string.IsNullOrEmpty(view.Skin.ProductName) || CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetBool(view.Skin.ProductName))
        {
            BuyButton.interactable = true;
                BuyAnimation.enabled = true;
                BuyButton.transform.localScale = Vector3.one;
            BuyButton.GetComponent<Image>().sprite = ButtonEnableSprite;
            PriceLabel.text = TranslationBase.Instance.GetTranslationFor("EQUIP");
        }
        else
        {
            // Without a store instance no price can be shown, so the button is disabled and shows
            // "-".
            if (Purchaser.instance == null)
            {
                PriceLabel.text = "-";
                BuyButton.gameObject.SetActive(true);
                BuyButton.interactable = false;
                    BuyAnimation.enabled = false;
                    BuyButton.transform.localScale = Vector3.one;
                BuyButton.GetComponent<Image>().sprite = ButtonDisableSprite;
            }
            else
            {
                // A buyable skin shows the price for its promo-aware product ID. Otherwise the
                // disabled button shows the "LOOTSKIN" translation.
                if (Purchaser.instance.IsBuyableItem(view.Skin.ProductName))
                {
                    PriceLabel.text = Purchaser.instance.GetPricefor(GetProductID(view.Skin));
                    BuyButton.interactable = true;
                        BuyAnimation.enabled = true;
                        BuyButton.transform.localScale = Vector3.one;
                        BuyButton.GetComponent<Image>().sprite = ButtonEnableSprite;
                }
                else
                {
                    PriceLabel.text = TranslationBase.Instance.GetTranslationFor("LOOTSKIN");
                    BuyButton.interactable = false;
                        BuyAnimation.enabled = false;
                        BuyButton.transform.localScale = Vector3.one;
                        BuyButton.GetComponent<Image>().sprite = ButtonDisableSprite;
                }
                BuyButton.gameObject.SetActive(true);
            }
        }
    }

    /// <summary>
    /// True only when a promotion is active and its product compares equal to the skin's
    /// `ProductName`.
    /// </summary>
    public bool IsPromotion(Skin skin)
    {
        if (!PromoManager.instance.HasPromotion())
        {
            return false;
        }

        Promotion promo = PromoManager.instance.GetCurentPromotion();
        return string.Compare(promo.Product, skin.ProductName) == 0;
    }

    /// <summary>
    /// Unlike the upgrade button, there is no starter-pack exception: any promoted skin gets the
    /// "promo" suffix.
    /// </summary>
    public string GetProductID(Skin skin)
    {
        if (IsPromotion(skin))
        {
            return skin.ProductName + "promo";
        }
        return skin.ProductName;
    }

    /// <summary>
    /// Eye ID 100 hides the eye image. Owned eyes get an enabled button and unowned eyes a disabled
    /// one, both labelled "EQUIP".
    /// </summary>
    public void OnEyeChange(GameObject eyeObj)
    {
            BuyButton.gameObject.SetActive(true);
            BuyAnimation.enabled = true;
            BuyButton.transform.localScale = Vector3.one;

            PriceLabel.gameObject.SetActive(true);

        EyeUIView view = eyeObj.GetComponent<EyeUIView>();
        Sprite spriteVisual = view.Visual.sprite;
        Eyes.sprite = spriteVisual;
        m_curentEye = view.ID;
        Eyes.gameObject.SetActive(m_curentEye != 100);

        if (view.IsOwned())
        {
            BuyButton.interactable = true;
                BuyAnimation.enabled = true;
                BuyButton.transform.localScale = Vector3.one;
                BuyButton.GetComponent<Image>().sprite = ButtonEnableSprite;
            PriceLabel.text = TranslationBase.Instance.GetTranslationFor("EQUIP");
        }
        else
        {
            BuyButton.interactable = false;
                BuyAnimation.enabled = false;
                BuyButton.transform.localScale = Vector3.one;
                BuyButton.GetComponent<Image>().sprite = ButtonDisableSprite;
            PriceLabel.text = TranslationBase.Instance.GetTranslationFor("EQUIP");
        }

        EyePanelView.Refresh();
    }

    public void OnBuy()
    {
        TweenScale.AddTween(BuyButton.gameObject, Vector3.one * 0.7f, Vector3.one, .15f).UnscaledTime = true;
        TweenScale.AddTween(PriceLabel.gameObject, Vector3.one * 0.7f, Vector3.one, .15f).UnscaledTime = true;
        FMODUnity.RuntimeManager.PlayOneShot("event:/SD/Bot/SFX_Bot_Item_LootBox_PickUp_01");
        // In eye mode the selected eye ID is saved directly; the button was left disabled for
        // unowned eyes in `OnEyeChange`.
        if (!m_onSkinUI)
        {
            CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetInt("EyeID", m_curentEye);
            EyePanelView.Refresh();
            BuyFX.Play();
            return;
        }

        // An owned skin is equipped at once by saving its ID. An unowned one starts a purchase
        // only if the store lists it as buyable.
        if (string.IsNullOrEmpty(m_curentSkin.ProductName) || CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetBool(m_curentSkin.ProductName))
        {
            CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetInt("SkinID", m_curentSkin.ID);
            SkinPanel.Refresh();
            BuyFX.Play();
        }
        else
        {
            if (Purchaser.instance != null && Purchaser.instance.IsBuyableItem(m_curentSkin.ProductName))
            {
                // Replaces the store's single completion callback, so `OnBuyCallback` runs when
                // this purchase reports completion.
                Purchaser.instance.OnPurchaseCompleteAction = OnBuyCallback;
                Purchaser.instance.BuyProductID(GetProductID(m_curentSkin));
            }
        }
    }

    /// <summary>
    /// Equips by saving the current skin ID, then refreshes the list so the frames show the new
    /// equipped skin.
    /// </summary>
    public void OnBuyCallback()
    {
        CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetInt("SkinID", m_curentSkinId);
        SkinPanel.Refresh();
    }

    /// <summary>
    /// Switches `OnBuy` to eye mode and makes sure the button and label are visible.
    /// </summary>
    public void OnEyeSelect()
    {
        m_onSkinUI = false;
            BuyButton.gameObject.SetActive(true);
            BuyAnimation.enabled = true;
            BuyButton.transform.localScale = Vector3.one;

            PriceLabel.gameObject.SetActive(true);
    }

    public void OnSkinSelected()
    {
        m_onSkinUI = true;
            BuyButton.gameObject.SetActive(true);
            BuyAnimation.enabled = true;
            BuyButton.transform.localScale = Vector3.one;

            PriceLabel.gameObject.SetActive(true);
    }
}
