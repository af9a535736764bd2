/*
 * Exercises the shop reached from the Endless start menu: gold upgrades with their prices, levels
 * and locks, store products paid through the host's fake store, the skin and eye panels, and
 * restoring purchases. Saves are seeded through ToMenu before the level reads them. Helpers read
 * badges by object name, press cloned cells by their ids and check whether a scene is loaded.
 * SdkHost.StorePays decides whether the store pays, and each purchase attempt is recorded in
 * SdkHost.Purchases.
 */
using System;
using System.IO;
using System.Linq;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityStandIn;
using Xunit;

/// <summary>The shop, its store items, restore, skins and eyes.</summary>
public class ShopTests : GameTest
{
    /// <summary>To the Endless start menu with these saves (set before the level reads them).</summary>
    void ToMenu(Action saves = null, int bots = 1) => ToEndless(saves, bots);

    /// <summary>
    /// Looked up afresh on every use, because opening the shop reloads the level.
    /// </summary>
    static ShopRoot Shop => Find<CameraRoot>().ShopRoot;
    static SkinRecapView Recap => Find<CameraRoot>().Skins.RecapView;

    /// <summary>The start menu's shop button reloads the level with the shop open.</summary>
    void OpenShop()
    {
        // Waits until the shop root is active and time has stopped, then waits another half
        // second.
        Click("ShopButton");
        Assert.True(WaitUntil(() => Shop != null && Shop.Root.activeSelf && Time.timeScale == 0f, 5f));
        Wait(0.5f);
    }

    /// <summary>
    /// Reads the Pastille child under the first live object with that name; First throws if there
    /// is none.
    /// </summary>
    static bool Badge(string objectName) =>
        Engine.Live<Transform>().First(t => t.name == objectName).Find("Pastille").gameObject.activeSelf;

    /// <summary>
    /// Checks every loaded scene, not only the active one.
    /// </summary>
    static bool Loaded(string scene) =>
        Enumerable.Range(0, SceneManager.sceneCount).Any(i => SceneManager.GetSceneAt(i).name == scene);

    /// <summary>A press on one of the skin panel's cells (copies of one template, all of one name).</summary>
    void Press(Component cell)
    {
        // Asserts the button is active and interactable, then invokes onClick directly, because
        // the cells share one name and can't be clicked by name.
        var button = cell.GetComponent<Button>();
        Assert.True(button.IsActive() && button.IsInteractable(), "cell not pressable: " + cell.name);
        button.onClick.Invoke();
        Wait(0.1f);
    }

    /// <summary>
    /// Single throws unless exactly one live cell has that id.
    /// </summary>
    static SkinUIView SkinCell(int id) => Engine.Live<SkinUIView>().Single(v => v.Skin.ID == id);
    static EyeUIView EyeCell(int id) => Engine.Live<EyeUIView>().Single(v => v.ID == id);

    static void SetPromotion(int orderIndex)
    {
        // Sets the promotion keys: the first start ten days ago, promotion orderIndex, and both
        // the end and the next promotion twelve hours ahead, so the promotion is running now.
        PlayerPrefs.SetString("firstTimeDate", DateTime.Now.AddDays(-10).ToString());
        PlayerPrefs.SetInt("CurentPromotion", orderIndex);
        PlayerPrefs.SetString("PromotionEndDate", DateTime.Now.AddHours(12).ToString());
        PlayerPrefs.SetString("NextPromotionDate", DateTime.Now.AddHours(12).ToString());
    }

    [Fact]
    public void TheShopForcesTheFirstFuelTankUpgradeBeforeItCanClose()
    {
        // 60 gold covers the first fuel tank level, which costs 50.
        ToMenu(() => ObscuredPrefs.SetInt("Gold", 60));
        Assert.True(Badge("ShopButton"));

        OpenShop();
        ShopRoot shop = Shop;
        // The tanker is at level 0 of 3, the hand points the way and there is no close button.
        Assert.Equal("0/3", shop.PurchaseRoot.ProgressTect.text);
        Assert.Equal("50", shop.BuyButton.Label.text.Trim());
        Assert.True(shop.Hand.activeSelf);
        Assert.False(shop.CloseBtn.activeSelf);
        Assert.False(shop.PurchaseRoot.TitleItem.gameObject.activeSelf);
        Assert.True(Badge("Button (0)") && Badge("Upgrade_FUEL_TANKER"));
        Assert.False(Badge("Upgrade_REACTOR"));
        // The offers tab is not active, and the second tab can't be clicked while the first
        // upgrade is forced.
        Assert.Null(GameObject.Find("Button (3)"));
        Assert.False(UIHost.Click("Button (1)"));
        // Play does not close the shop before the forced purchase.
        shop.OnPlayClic();
        Wait(0.6f);
        Assert.True(shop.Root.activeSelf);

        Click("BuyButton");
        // Buying costs 50, so 60 leaves 10 and TankerLevel becomes 1; the close button then
        // appears, the hand goes and the shop badge clears.
        Assert.Equal(10, ObscuredPrefs.GetInt("Gold"));
        Assert.Equal(1, ObscuredPrefs.GetInt("TankerLevel"));
        Assert.True(shop.CloseBtn.activeSelf);
        Assert.False(shop.Hand.activeSelf);
        Assert.False(Badge("ShopButton"));
        Wait(3f);

        Click("CloseBtn");
        Wait(0.6f);
        Assert.False(shop.Root.activeSelf);
        // Closing the shop restores timeScale to 1.
        Assert.Equal(1f, Time.timeScale);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void BuyingAGoldUpgradeSpendsItsCostAndRaisesItsLevel()
    {
        ToMenu(() =>
        {
            ObscuredPrefs.SetInt("Gold", 1000);
            ObscuredPrefs.SetInt("TankerLevel", 1);
            foreach (string key in new[] { "CashMachineLevel", "DrinkLevel", "ReviveLevel", "ShieldLevel" })
                ObscuredPrefs.SetInt(key, 2);
            ObscuredPrefs.SetInt("BonusFuelLevel", 1);
        });
        OpenShop();
        ShopRoot shop = Shop;
        Click("Button (2)");
        Click("Upgrade_BONUS_FUEL");
        // The labels show the upgrade's key with _title and _upgrade appended.
        Assert.Equal("BONUS_FUEL_title", shop.PurchaseRoot.TitleItem.text);
        Assert.Equal("BONUS_FUEL_upgrade", shop.PurchaseRoot.DescriptionItem.text);
        // Level 1 of 2 costs 800.
        Assert.Equal("1/2", shop.PurchaseRoot.ProgressTect.text);
        Assert.Equal("800", shop.BuyButton.Label.text.Trim());
        // The achievement is not unlocked before the purchase.
        Assert.False(SdkHost.Achievements.ContainsKey("ACHIEVEMENT_ID_MYSTERY_BOX"));

        Click("BuyButton");
        // 1000 − 800 leaves 200, and the level reaches its maximum of 2.
        Assert.Equal(200, ObscuredPrefs.GetInt("Gold"));
        Assert.Equal(2, ObscuredPrefs.GetInt("BonusFuelLevel"));
        ItemConsumeUI popup = shop.BuyButton.ConsumeUI;
        Assert.True(popup.Root.activeSelf);
        Wait(1.5f);
        Assert.Equal("2/2", popup.ProgressionLabel.text);
        Assert.Equal("MAX", shop.BuyButton.Label.text);
        Assert.True(SdkHost.Achievements.ContainsKey("ACHIEVEMENT_ID_MYSTERY_BOX"));
        Wait(2f);

        // Not enough gold, locked (a power-up not found yet), at its maximum: nothing is spent.
        foreach (var (tab, upgrade, label) in new[] { ("Button (0)", "Upgrade_FUEL_TANKER", "400"), ("Button (1)", "Upgrade_MAGNETOR", "LOCKED"), ("Button (2)", "Upgrade_BONUS_FUEL", "MAX") })
        {
            Click(tab);
            Click(upgrade);
            Assert.Equal(label, shop.BuyButton.Label.text.Trim());
            Click("BuyButton");
            Assert.Equal(200, ObscuredPrefs.GetInt("Gold"));
            Assert.Equal("event:/SD/Shop/SFX_Shop_Item_NoMoney_01", SdkHost.Sounds.Last(s => s.Action == "PlayOneShot").Path);
        }
        Assert.Equal(1, ObscuredPrefs.GetInt("TankerLevel"));
        Assert.Equal(0, ObscuredPrefs.GetInt("MAGNETOR"));
        // The purchase popup has closed by now.
        Assert.False(popup.Root.activeSelf);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void AStoreItemShowsItsPriceAndIsGrantedOnlyWhenPaid()
    {
        ToMenu(() => ObscuredPrefs.SetInt("TankerLevel", 1), bots: 2); // in the starter pack's promotion
        OpenShop();
        ShopRoot shop = Shop;
        // The offers' tab ("Button (3)") is hidden at start: the shop's own way to an offer, the last one too.
        shop.ClicOnProduct(Purchaser.s_starterPack);
        Wait(0.1f);
        Assert.Equal("STARTER_PACK_title", shop.PurchaseRoot.TitleItem.text);
        shop.ClicOnProduct(Purchaser.s_adCleaner);
        Wait(0.1f);
        Assert.Equal("RM_AD_CLEANER_title", shop.PurchaseRoot.TitleItem.text);
        // The label shows the store's formatted price.
        Assert.Equal("1,99 €", shop.BuyButton.Label.text);

        Assert.True(UIHost.Click("BuyButton"));
        // One step after the press, the Purchassing scene is loaded; it unloads again within 0.2 s
        // once the store declines.
        Engine.Step();
        Assert.True(Loaded("Purchassing"));
        Assert.Equal("PURCHASSING", Find<ShopPurchasePopup>().BuyText.text);
        Wait(0.2f);
        Assert.False(Loaded("Purchassing"));
        // The attempt is recorded as unpaid, nothing is granted and the price stays on the button.
        Assert.Equal(new PurchaseAttempt(Purchaser.s_adCleaner, false), SdkHost.Purchases.Single());
        Assert.False(PurchaseSaver.HasAdCleaner());
        Assert.Equal("1,99 €", shop.BuyButton.Label.text);

        SdkHost.StorePays = true;
        Click("BuyButton");
        Wait(0.2f);
        // The paid ad cleaner sets Ads to 1, and the button reads Owned.
        Assert.Equal(1, ObscuredPrefs.GetInt("Ads"));
        Assert.Equal("Owned", shop.BuyButton.Label.text);
        Assert.False(Loaded("Purchassing"));
        Wait(3f);

        // Each offer's payment sets its own key to 1.
        foreach (var (offer, key) in new[] { ("Offer_GOLD_MULTIPLIER", "goldBoost"), ("Offer_MEGA_LOOTBOX", "turboLoot") })
        {
            Click(offer);
            Click("BuyButton");
            Wait(3f);
            Assert.Equal(1, ObscuredPrefs.GetInt(key));
        }
        Click("Offer_STARTER_PACK");
        Click("BuyButton");
        Wait(3f);
        // The starter pack grants both skins.
        Assert.True(PurchaseSaver.HasSkin(Purchaser.s_skinAstrobot) && PurchaseSaver.HasSkin(Purchaser.s_skinLicornobot));
        Assert.Equal("Owned", shop.BuyButton.Label.text);
        Click("BuyButton");
        Wait(0.2f);
        // Pressing Buy on the owned starter pack adds no attempt: the five are the ad cleaner
        // twice, the two offers and the starter pack.
        Assert.Equal(5, SdkHost.Purchases.Count);

        // Owned, the starter pack leaves an empty cell in its place the next time the shop opens.
        Click("CloseBtn");
        Wait(1f);
        OpenShop();
        Assert.False(GameObject.Find("Offer_STARTER_PACK"));
        Assert.True(GameObject.Find("EmptyButton"));
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void StoreSkinsAreOwnedOnceBoughtAlsoOnPromotion()
    {
        // Promotion 4 is running, which puts skin 5 on sale under its promo product id.
        ToMenu(() => SetPromotion(4), bots: 2);
        SdkHost.StorePays = true;
        Click("SkinButton");
        Wait(0.5f);

        Press(SkinCell(2));
        Click("SkinBuyButton");
        Wait(0.2f);
        // Buying skin 2 records it as owned and equips it.
        Assert.True(PurchaseSaver.HasSkin(Purchaser.s_skinAstrobot));
        Assert.Equal(2, ObscuredPrefs.GetInt("SkinID"));

        Press(SkinCell(5));
        Assert.Equal("1,99 €", Recap.PriceLabel.text);
        Click("SkinBuyButton");
        Wait(0.2f);
        // The promoted skin is bought under its id with promo appended, yet it is owned under the
        // plain id.
        Assert.Equal(new[] { Purchaser.s_skinAstrobot, Purchaser.s_skinLicornobot + "promo" }, SdkHost.Purchases.Select(p => p.ProductId));
        Assert.True(PurchaseSaver.HasSkin(Purchaser.s_skinLicornobot));
        Assert.Equal(5, ObscuredPrefs.GetInt("SkinID"));
        Press(SkinCell(5));
        // Once owned, the cell offers Equip.
        Assert.Equal("Equip", Recap.PriceLabel.text);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void RestoreIsAskedOfTheStoreOnApplePlatformsOnly()
    {
        ToMenu();
        // The menu holds no RestorePurchase object, active or not.
        Assert.Empty(Engine.Live<RestorePurchase>(includeInactive: true));
        string log = Printed(() =>
        {
            Purchaser.instance.CallRestorePurchases();
            Wait(0.2f);
            // On Android the restore is refused and PurchaseString stays empty.
            Assert.Equal(string.Empty, LocalSaveData.instance.PurchaseString);
            Engine.SetPlatform(RuntimePlatform.IPhonePlayer);
            Purchaser.instance.CallRestorePurchases();
            // On the iPhone platform, the restore sets PurchaseString while it runs, and it is
            // empty again after the wait.
            Assert.Equal("RESTORE_PURCHASE", LocalSaveData.instance.PurchaseString);
            Wait(0.2f);
        });
        Assert.Contains("RestorePurchases FAIL. Not supported on this platform. Current = Android", log);
        Assert.Contains("RestorePurchases continuing: True", log);
        Assert.False(Loaded("Purchassing"));
        Assert.Equal(string.Empty, LocalSaveData.instance.PurchaseString);
        // Restoring records no purchase attempt.
        Assert.Empty(SdkHost.Purchases);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void TheSkinPanelEquipsOwnedSkinsOnly()
    {
        ToMenu(() =>
        {
            ObscuredPrefs.SetBool("LootSkin001", true);
            ObscuredPrefs.SetInt("SkinID", 1);
        }, bots: 2);
        var opener = Find<SkinOpenButton>();
        // Completion reads 30% with the seeded skin, and it reads the same after equipping another
        // skin.
        Assert.Equal("30%", opener.CompletionText.text);
        Click("SkinButton");
        Wait(0.5f);
        // Opening the panel stops time and hides the start menu.
        Assert.Equal(0f, Time.timeScale);
        Assert.False(Find<CameraRoot>().SplashCanvas.gameObject.activeSelf);
        Assert.Equal("皮肤001", Recap.BotName.text);
        Assert.Equal("Equip", Recap.PriceLabel.text);

        Press(SkinCell(4));
        // Skin 4 comes from boxes, so the buy button can't be clicked; skin 3 is sold in the
        // store.
        Assert.Equal("Found in boxes", Recap.PriceLabel.text);
        Assert.False(UIHost.Click("SkinBuyButton"));
        Press(SkinCell(3));
        Assert.Equal("1,99 €", Recap.PriceLabel.text);

        Press(SkinCell(0));
        Assert.Equal("皮肤000", Recap.BotName.text);
        Click("SkinBuyButton");
        // Skin 0 was equipped without any saved flag, setting SkinID to 0.
        Assert.Equal(0, ObscuredPrefs.GetInt("SkinID"));

        Click("SkinCloseButton");
        Wait(0.5f);
        Assert.True(Find<CameraRoot>().SplashCanvas.gameObject.activeSelf);
        Assert.Equal(1f, Time.timeScale);
        // After closing, the player wears skin 0.
        Assert.Equal(0, Find<Player>().GetSkin().ID);
        Assert.Equal("30%", opener.CompletionText.text);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void OnlyOwnedEyesCanBeEquipped()
    {
        // Only Eyes_001 is saved as owned.
        ToMenu(() => ObscuredPrefs.SetBool("Eyes_001", true), bots: 2);
        Click("SkinButton");
        Wait(0.5f);
        Click("EyeTab");
        Assert.Equal("Equip", Recap.PriceLabel.text);

        Press(EyeCell(2));
        // Eye 2 is not owned, so the buy button is blocked.
        Assert.False(UIHost.Click("SkinBuyButton"));
        Press(EyeCell(1));
        Click("SkinBuyButton");
        Assert.Equal(1, ObscuredPrefs.GetInt("EyeID"));
        Press(EyeCell(3));
        Click("SkinBuyButton");
        // Eye 3 is equipped although no flag was saved for it.
        Assert.Equal(3, ObscuredPrefs.GetInt("EyeID"));
        // Equipping eyes leaves SkinID at 0.
        Assert.Equal(0, ObscuredPrefs.GetInt("SkinID"));

        Click("SkinCloseButton");
        Wait(0.5f);
        Assert.Equal(1f, Time.timeScale);
        Assert.Empty(Engine.Exceptions);
    }
}
