using System;
using System.Linq;
using System.Text.RegularExpressions;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityStandIn;
using Xunit;

/// <summary>G3 promotions, G4 ads, G6 analytics.</summary>
public class PromoAdsTests : GameTest
{
    /// <summary>From a start on this save to the Endless start menu, after that many runs.</summary>
    void ToLevel(int botCount, Action save = null)
    {
        Boot();
        ObscuredPrefs.SetInt("BotCount", botCount);
        save?.Invoke();
        Assert.True(WaitUntil(() => SceneManager.GetActiveScene().name == "SplashScreen", 2f));
        Wait(2.5f);
        Tap();
        Assert.True(WaitUntil(() => Find<Player>() != null, 5f));
        Wait(2f);
    }

    static DateTime Saved(string key) => DateTime.Parse(PlayerPrefs.GetString(key, ""));

    static void Near(DateTime expected, DateTime actual) => Assert.InRange((actual - expected).TotalSeconds, -60, 60);

    static void SaveDate(string key, DateTime date) => PlayerPrefs.SetString(key, date.ToString());

    [Fact]
    public void TheFirstDayOffersTheStarterPackOnce()
    {
        ToLevel(2);
        DateTime first = Saved("firstTimeDate");
        Near(DateTime.Now, first);
        Assert.Equal(first.AddHours(48), Saved("PromotionEndDate"));
        Assert.Equal(first.AddHours(48 + 24), Saved("NextPromotionDate"));
        Assert.False(PurchaseSaver.HasSkin(PromoManager.instance.GiftProduct));

        var popup = Find<CosmoPromoPopup>();
        Assert.NotNull(popup);
        Assert.Equal("Starter pack", popup.Title.text);
        Assert.Equal("No more ads, two bots and coins.", popup.Desc.text);
        Assert.Equal("$1.99", popup.NewPrice.text);
        var button = Find<CosmoPromoViewButton>();
        Assert.Matches(new Regex(@"^47:5\d <size=40>\d\d</size>$"), button.promoChrono.text);
        Assert.False(PromoManager.instance.ClicLocker.activeSelf);

        Click("BuyPromo");
        Wait(0.5f);
        Assert.Equal(new PurchaseAttempt(Purchaser.s_starterPack, false), Assert.Single(SdkHost.Purchases));
        Assert.False(PurchaseSaver.HasStarterPack());
        Click("ClosePromo");
        Wait(0.2f);
        Assert.Null(Find<CosmoPromoPopup>());
        Click("PromoButton");
        Assert.NotNull(Find<CosmoPromoPopup>());

        // A level loaded again in the same session (here the daily mode) pops nothing up on its
        // own but keeps the button.
        Click("ClosePromo");
        Click("SwitchModeButton");
        Assert.True(WaitUntil(() => SceneManager.GetActiveScene().name == "DailyChallenge" && Find<Player>() != null, 5f));
        Wait(2f);
        Assert.Null(Find<CosmoPromoPopup>());
        Assert.Equal(first, Saved("firstTimeDate"));
        Click("PromoButton");
        Assert.Equal("Starter pack", Find<CosmoPromoPopup>().Title.text);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void AfterTheStarterPackThePromotionsRotateAndOwnedOnesAreNotOffered()
    {
        DateTime first = DateTime.Now.AddHours(-80);
        ToLevel(2, () =>
        {
            SaveDate("firstTimeDate", first);
            SaveDate("PromotionEndDate", first.AddHours(48));
            SaveDate("NextPromotionDate", first.AddHours(72));
        });
        Assert.Equal(0, PlayerPrefs.GetInt("CurentPromotion", -1));
        Near(DateTime.Now.AddHours(24), Saved("PromotionEndDate"));
        Near(DateTime.Now.AddHours(24), Saved("NextPromotionDate"));
        var popup = Find<CosmoPromoPopup>();
        Assert.Equal("No more ads", popup.Title.text);
        Assert.Equal("$1.99", popup.OldPrice.text);
        Assert.Equal("$1.99", popup.NewPrice.text);
        Assert.Matches(new Regex(@"^23:5\d <size=40>\d\d</size>$"), Find<CosmoPromoViewButton>().promoChrono.text);

        SdkHost.StorePays = true;
        Click("BuyPromo");
        Wait(0.5f);
        Assert.Equal(new PurchaseAttempt(Purchaser.s_adCleanerpromo, true), Assert.Single(SdkHost.Purchases));
        Assert.True(PurchaseSaver.HasAdCleaner());
        Assert.Null(Find<CosmoPromoViewButton>());
        Assert.Null(Find<CosmoPromoPopup>());

        ToLevel(2);
        Assert.Null(Find<CosmoPromoPopup>());
        Assert.Null(Find<CosmoPromoViewButton>());

        SaveDate("NextPromotionDate", DateTime.Now.AddMinutes(-1));
        ToLevel(2);
        Assert.Equal(1, PlayerPrefs.GetInt("CurentPromotion", -1));
        Assert.Equal("Gold x2", Find<CosmoPromoPopup>().Title.text);
        Assert.NotNull(Find<CosmoPromoViewButton>());
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void ThePromoButtonRemovesItselfWhenTheCountdownEnds()
    {
        DateTime end = DateTime.Now.AddSeconds(4);
        ToLevel(2, () =>
        {
            SaveDate("firstTimeDate", end.AddHours(-48));
            SaveDate("PromotionEndDate", end);
            SaveDate("NextPromotionDate", end.AddHours(24));
        });
        var button = Find<CosmoPromoViewButton>();
        Assert.Matches(new Regex(@"^00:00 <size=40>0\d</size>$"), button.promoChrono.text);
        while (DateTime.Now < end.AddSeconds(1.5))
            Wait(0.1f);
        Assert.Null(Find<CosmoPromoViewButton>());
        Assert.True(button.promoChrono == null);
        Assert.Empty(Engine.Exceptions);
    }
}
