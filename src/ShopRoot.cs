/*
 * Opens and closes the shop overlay and coordinates its tabs, pages and purchase area. Initialise
 * must run first: it wires up the children and hides the root at zero scale. OpenShop pauses game
 * time, tweens the fader and root in on unscaled time, and picks a starting tab and item.
 * PlayAction, which defaults to DefaultPlayAction, reverses all of this. NeedShowPastille stores
 * the magnetor flag that OpenShop and OnPlayClic read later.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using System.Collections;


public class ShopRoot : MonoBehaviour, ICollectionPastille
{
    [Header("Canvas")]
    public CanvasGroup CanvaFader;
    public Image Fader;
    public GameObject Root;

    [Header("Tabs")]
    public ShopTabRoot TabRoot;

    [Header("Upgrade")]
    public ShopPanelRoot PanelRoot;

    [Header("Purchase")]
    public PurchaseRoot PurchaseRoot;
    public GameObject Hand;
    public BuyButton BuyButton;
    public GoldUIView GoldView;

    [Header("Other")]
    public GameObject CloseBtn;
    public CanvasGroup LootCount;
    public Text Title;

    [Header("IphoeX")]
    public GameObject BackPrice;

    /// <summary>
    /// Set only by NeedShowPastille; until it runs, OpenShop treats the player as lacking the
    /// magnetor.
    /// </summary>
    bool m_hasMagnetor = false;
    bool m_isOpen = false;

    public Action PlayAction;

    Player m_player;
	

    public void Initialise(Player player)
    {
        GoldView.Initialise(player);

        TabRoot.Initialise();
        PanelRoot.Initialise(player);
        PurchaseRoot.Initialise(player);
        Fader.color = new Color(0, 0, 0, 0);
        Root.SetActive(false);
        Fader.gameObject.SetActive(false);
        Root.transform.localScale = Vector3.zero;
        PlayAction = DefaultPlayAction;
        LootCount.alpha = 0;
        m_player = player;
    }

    public void OpenShop()
    {
        BackPrice.SetActive(false);
        Fader.gameObject.SetActive(true);
        // A time scale of 0 freezes gameplay, so each shop tween sets UnscaledTime to keep
        // animating.
        TimeManager.instance.SetTimeScale(0f, float.MaxValue);
        TweenAlpha fadeTween = TweenAlpha.AddTween(Fader.gameObject, 0, 0.5f, 0.2f);
        TweenAlpha.AddTween(LootCount.gameObject, 0, 1f, 0.2f).UnscaledTime = true; ;
        fadeTween.UnscaledTime = true;
        Root.SetActive(true);
        float cst = 1f;
        // The root is scaled to 0.9 instead of 1 when PlanetTools.IsIphoneX returns true.
        if (PlanetTools.IsIphoneX())
            cst = 0.9f;
        TweenScale.AddTween(Root, Vector3.zero, Vector3.one * cst, 0.2f, TweenTools.GetStampKeys()).UnscaledTime = true;
        int btnId = 0;
        int tabId = TabRoot.SetFirstByableSelected(out btnId);
        if (tabId >= 0)
        {
            // Without the magnetor, the first-affordable choice is replaced by tab 0, item 3.
            if (!m_hasMagnetor)
            {
                tabId = 0;
                btnId = 3;
            }
            Debug.Log("------------------num: " + tabId + " buttonID: " + btnId);
            TabRoot.ForceClicOnId(tabId, btnId);
        }
        else
            TabRoot.ForceClicOnId(0);

        // If the start jump is still needed and the player can afford the cost at index 1 of its
        // upgrade list, the following happens. Badges are recomputed as if the magnetor were
        // missing, which makes tab buttons non-interactable. Then tab 0, item 2 is forced, the
        // description is hidden and Hand is shown.
        if (m_player.Charac.NeedStartJump())
        {
            int price = m_player.Charac.GetUpgradesInfo(UpgradeButtonType.STARTJUMP)[1].Cost;
            if (m_player.Charac.CurrentGold >= price)
            {
                TabRoot.NeedShowPastille(false);
                PanelRoot.NeedShowPastille(false);
                tabId = 0;
                btnId = 2;
                Debug.Log("------------------num: " + tabId + " buttonID: " + btnId);
                TabRoot.ForceClicOnId(tabId, btnId);
                PurchaseRoot.EnbaleDesc(false);
                Hand.SetActive(true);
            }
        }
        m_isOpen = true;
    }

    public void ClicOnProduct(string productName)
    {
        int btnId;
        int tabId = TabRoot.GetProduct(productName, out btnId);
        if (tabId >= 0)
        {
            TabRoot.ForceClicOnId(tabId, btnId);
        }
    }

    public void OnPlayClic()
    {
        if (m_hasMagnetor && m_isOpen)
            PlayAction();
    }

    private void DefaultPlayAction()
    {
        BackPrice.SetActive(true);
        m_isOpen = false;
        // Root stays active during the shrink tween. OnPlayClicRoutine deactivates it after 0.5 s
        // of real time, longer than the 0.2 s tweens.
        TweenAlpha fadeTween = TweenAlpha.AddTween(Fader.gameObject, 0.5f, 0, 0.2f);
        TweenAlpha.AddTween(LootCount.gameObject, 1f, 0, 0.2f).UnscaledTime = true; ;
        fadeTween.UnscaledTime = true;
        Root.SetActive(true);
        TweenScale.AddTween(Root, Vector3.one, Vector3.zero, 0.2f, TweenTools.GetStampKeys()).UnscaledTime = true;
        StartCoroutine(OnPlayClicRoutine());
        TimeManager.instance.SetTimeScale(1f, float.MaxValue);
    }

    IEnumerator OnPlayClicRoutine()
    {
        yield return new WaitForSecondsRealtime(0.5f);
        Fader.color = new Color(0, 0, 0, 0);
        Root.SetActive(false);
        Fader.gameObject.SetActive(false);
    }

    public bool NeedShowPastille(bool hasMagnetor)
    {
        bool needShow = false;
        m_hasMagnetor = hasMagnetor;
        if (!hasMagnetor)
        {
            PurchaseRoot.EnbaleDesc(false);
        }
        else
        {
            PurchaseRoot.EnbaleDesc(true);
        }
        // Without the magnetor, Hand is shown and the close button hidden; with it, the reverse.
        Hand.SetActive(!hasMagnetor);
        CloseBtn.SetActive(hasMagnetor);
        // Both are queried. PanelRoot's call also reselects the last clicked upgrade.
        needShow |= TabRoot.NeedShowPastille(hasMagnetor);
        needShow |= PanelRoot.NeedShowPastille(hasMagnetor);
        return needShow;
    }
}
