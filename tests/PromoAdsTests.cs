/*
 * Drives promotions, ads and analytics end to end through GameTest's scene helpers. Each test
 * seeds saved values through the callback that ToLevel hands to ToEndless, waits on the Endless
 * start menu, then clicks named objects and checks what SdkHost recorded: purchases, ads, banner
 * state and events. Promotion timing goes through PlayerPrefs strings written by SaveDate and read
 * back by Saved. Launch must follow a level load, and JumpOff only works once the bot is flying.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityStandIn;
using Xunit;

/// <summary>Promotions, ads, analytics.</summary>
public class PromoAdsTests : GameTest
{
    /// <summary>To the Endless start menu after that many runs, with these saves.</summary>
    void ToLevel(int botCount, Action save = null)
    {
        // ToEndless takes the save callback first and the bot count second; the extra second lets
        // the menu start before any check reads it.
        ToEndless(save, botCount);
        Wait(1f);
    }

    /// <summary>
    /// A missing key yields "", which DateTime.Parse rejects with a FormatException, so only call
    /// this for keys the game has already written.
    /// </summary>
    static DateTime Saved(string key) => DateTime.Parse(PlayerPrefs.GetString(key, ""));

    /// <summary>
    /// Allows ±60 s for the time between the game writing a date and the test computing its
    /// expectation. For example, 12:00:00 expected and 12:00:45 actual gives 45 and passes.
    /// </summary>
    static void Near(DateTime expected, DateTime actual) => Assert.InRange((actual - expected).TotalSeconds, -60, 60);

    /// <summary>
    /// ToString's default format drops fractions of a second and uses the current culture, the same
    /// one Parse reads in Saved; the lost precision falls well inside Near's tolerance.
    /// </summary>
    static void SaveDate(string key, DateTime date) => PlayerPrefs.SetString(key, date.ToString());

    [Fact]
    public void TheFirstDayOffersTheStarterPackOnce()
    {
        // With no saves this is day one. The promotion ends 48 h after firstTimeDate, and the next
        // one is due 24 h after that end, 72 h in all.
        ToLevel(2);
        DateTime first = Saved("firstTimeDate");
        Near(DateTime.Now, first);
        Near(first.AddHours(48), Saved("PromotionEndDate"));
        Near(first.AddHours(48 + 24), Saved("NextPromotionDate"));
        Assert.False(PurchaseSaver.HasSkin(PromoManager.instance.GiftProduct));

        var popup = Find<CosmoPromoPopup>();
        Assert.NotNull(popup);
        Assert.Equal("Starter pack", popup.Title.text);
        Assert.Equal("No more ads, two bots and coins.", popup.Desc.text);
        Assert.Equal("1,99 €", popup.NewPrice.text);
        Assert.Equal("5.9700003 €", popup.OldPrice.text); // the three parts' float sum, as .NET prints it
        var button = Find<CosmoPromoViewButton>();
        // The countdown shows hours:minutes with two-digit seconds in a size-40 tag; the seconds
        // spent reaching the menu turn 48:00 into 47:5x.
        Assert.Matches(new Regex(@"^47:5\d <size=40>\d\d</size>$"), button.promoChrono.text);
        Assert.False(PromoManager.instance.ClicLocker.activeSelf);

        Click("BuyPromo");
        Wait(0.5f);
        // SdkHost.StorePays is not set here, so the single recorded attempt carries false and the
        // starter pack stays unowned.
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
        // Waits for both the DailyChallenge scene and its Player, because the scene name alone can
        // switch before the level is built.
        Click("SwitchModeButton");
        Assert.True(WaitUntil(() => SceneManager.GetActiveScene().name == "DailyChallenge" && Find<Player>() != null, 5f));
        Wait(2f);
        Assert.Null(Find<CosmoPromoPopup>());
        // Reloading a level leaves firstTimeDate as first written.
        Assert.Equal(first, Saved("firstTimeDate"));
        Click("PromoButton");
        Assert.Equal("Starter pack", Find<CosmoPromoPopup>().Title.text);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void AfterTheStarterPackThePromotionsRotateAndOwnedOnesAreNotOffered()
    {
        // Eighty hours ago lies past the 72 h NextPromotionDate, so this load leaves the starter
        // pack and starts the rotation at index 0.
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
        // Equal old and new prices: this promotion shows no discount.
        Assert.Equal("1,99 €", popup.OldPrice.text);
        Assert.Equal("1,99 €", popup.NewPrice.text);
        // The rotated promotion lasts 24 h, so its countdown starts at 23:5x.
        Assert.Matches(new Regex(@"^23:5\d <size=40>\d\d</size>$"), Find<CosmoPromoViewButton>().promoChrono.text);

        // With StorePays set, the attempt records true and the ad cleaner is owned; the button and
        // popup go away at once.
        SdkHost.StorePays = true;
        Click("BuyPromo");
        Wait(0.5f);
        Assert.Equal(new PurchaseAttempt(Purchaser.s_adCleanerpromo, true), Assert.Single(SdkHost.Purchases));
        Assert.True(PurchaseSaver.HasAdCleaner());
        Assert.Null(Find<CosmoPromoViewButton>());
        Assert.Null(Find<CosmoPromoPopup>());

        // The rotation's next date is still about 24 h ahead, so an owned, current promotion shows
        // neither popup nor button.
        ToLevel(2);
        Assert.Null(Find<CosmoPromoPopup>());
        Assert.Null(Find<CosmoPromoViewButton>());

        // Moving NextPromotionDate a minute into the past makes the next load advance
        // CurentPromotion from 0 to 1.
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
        // Seeds a first-day window whose end lies five seconds ahead, so the countdown can be
        // watched running out.
        DateTime end = DateTime.Now.AddSeconds(5);
        ToLevel(2, () =>
        {
            SaveDate("firstTimeDate", end.AddHours(-48));
            SaveDate("PromotionEndDate", end);
            SaveDate("NextPromotionDate", end.AddHours(24));
        });
        var button = Find<CosmoPromoViewButton>();
        Assert.Matches(new Regex(@"^00:00 <size=40>0\d</size>$"), button.promoChrono.text);
        // Polls the real clock, not game time, until 1.5 s past the end.
        while (DateTime.Now < end.AddSeconds(1.5))
            Wait(0.1f);
        Assert.Null(Find<CosmoPromoViewButton>());
        // Unity's == reports a destroyed object as null, whereas Assert.Null checks only the
        // reference and would miss it.
        Assert.True(button.promoChrono == null);
        Assert.Empty(Engine.Exceptions);
    }

    void Launch()
    {
        // Waits out the start, taps the pad, then waits up to 10 s for the Visor that marks the
        // bot in orbit.
        Wait(2f);
        Tap();
        Assert.True(WaitUntil(() => Find<Player>().Visor.activeSelf, 10f));
    }

    /// <summary>Taps from each orbit (once the landing's input lock is over) until the bot flies off into space.</summary>
    GameOverView JumpOff()
    {
        var player = Find<Player>();
        // The 20-orbit cap means a bot that never dies fails the assert below instead of looping
        // forever.
        for (int i = 0; i < 20 && player.IsAlive(); i++)
        {
            // WaitUntil also ends on death, so the tap is skipped once the bot is gone.
            if (WaitUntil(() => player.Visor.activeSelf || !player.IsAlive(), 10f) && player.IsAlive())
            {
                Wait(1.5f);
                Tap();
                Wait(2f);
            }
        }
        Assert.False(player.IsAlive());
        Assert.True(WaitUntil(() => Find<GameOverView>() != null, 5f));
        return Find<GameOverView>();
    }

    /// <summary>The daily box's first tap, once it has landed (its opening animation), asks through the Popup.</summary>
    Popup OpenDailyBox()
    {
        Click("Visual");
        Wait(0.5f);
        Click("bg");
        return Find<Popup>();
    }

    /// <summary>The reveal animation and the cards, then the tap that closes the box and its close animation.</summary>
    void CloseDailyBox()
    {
        Wait(2.5f);
        Click("bg");
        Wait(1f);
    }

    /// <summary>
    /// Keeps only ads whose Kind is "video" (interstitials) and returns their placement ids;
    /// rewarded ads are counted too when their placement is "rewardedVideo".
    /// </summary>
    static string[] Videos() => SdkHost.Ads.Where(a => a.Kind == "video").Select(a => a.PlacementId).ToArray();

    [Fact]
    public void InterstitialsWaitForTwoMinutesOfRunsAndTheBannerShowsInPlay()
    {
        // The banner is off on the menu, on while the challenge panel is open, and off again after
        // CloseBtn.
        ToLevel(1, () => ObscuredPrefs.SetInt("StoryProgression", 3));
        Assert.False(SdkHost.BannerShowing);
        Click("ChallengeButton");
        Assert.True(SdkHost.BannerShowing);
        Click("CloseBtn");
        Assert.False(SdkHost.BannerShowing);

        Launch();
        Assert.True(SdkHost.BannerShowing);
        GameOverView view = JumpOff();
        // A first run that ends quickly shows no interstitial.
        Assert.Empty(Videos());

        Assert.True(WaitUntil(() => Find<ChallengeViewPanel>()?.NextBtn.activeInHierarchy == true, 20f));
        Click("NextBtn");
        Assert.True(WaitUntil(() => view.RestartBtn.activeInHierarchy, 20f));
        Click("RestartBtn");
        Assert.True(WaitUntil(() => Find<Player>() != null && Find<GameOverView>() == null, 10f));
        Assert.False(SdkHost.BannerShowing);
        Launch();
        // A 120 s wait in orbit passes the two minutes of run time the test name requires before
        // the next death.
        Wait(120f);
        JumpOff();
        Wait(1f);
        // The game over's interstitial; the challenge report opened right after it skips its own.
        Assert.Equal(new[] { "video" }, Videos());
        Assert.True(Find<ChallengeViewPanel>() != null);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void WithAdRemovalNoInterstitialOrBannerShowsAndThePopupOffersAPlainButton()
    {
        ToLevel(1, () =>
        {
            ObscuredPrefs.SetInt("StoryProgression", 1);
            // ObscuredPrefs "Ads" set to 1 stands for owned ad removal in this test.
            ObscuredPrefs.SetInt("Ads", 1);
        });
        Popup popup = OpenDailyBox();
        Assert.Equal("Open 3 boxes instead of 1?", popup.MessageLabel.text);
        Assert.True(popup.ValidateButton.activeSelf);
        Assert.False(popup.ValidateAddButton.activeSelf);
        Click("CancelButton");
        CloseDailyBox();

        Launch();
        Wait(120f);
        JumpOff();
        Wait(1f);
        // Nothing at all reaches SdkHost.Ads, banner requests included, not just videos.
        Assert.Empty(SdkHost.Ads);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void WithoutAnAdToShowTheAdButtonsAreDimmed()
    {
        ToLevel(1, () => ObscuredPrefs.SetInt("StoryProgression", 1));
        // Set after the load, so only ad requests from here on find no fill.
        SdkHost.AdsFilled = false;
        Popup popup = OpenDailyBox();
        Assert.Equal("Watch a video to open 3 boxes instead of 1?", popup.MessageLabel.text);
        Assert.True(popup.ValidateAddButton.activeSelf);
        Assert.False(popup.ValidateAddButton.GetComponent<UnityEngine.UI.Button>().interactable);
        // An ad button without a fill stays visible but is non-interactable and drawn at alpha
        // 0.25.
        Assert.Equal(0.25f, popup.ValidateAddButton.GetComponent<CanvasGroup>().alpha);
        Click("CancelButton");
        CloseDailyBox();

        Launch();
        GameOverView view = JumpOff();
        Assert.True(WaitUntil(() => view.AdButton.activeInHierarchy, 20f));
        Assert.False(view.AdButton.GetComponent<UnityEngine.UI.Button>().interactable);
        Assert.Empty(Videos());
        Assert.Empty(Engine.Exceptions);
    }

    /// <summary>
    /// Assert.Single with a predicate fails on zero or several events with that name, so each event
    /// is checked to fire exactly once.
    /// </summary>
    static AnalyticsEvent Event(string name) => Assert.Single(SdkHost.AnalyticsEvents, e => e.Name == name);

    [Fact]
    public void AnalyticsEventsCarryTheirParameters()
    {
        // Boots from scratch; the tap after the splash screen reaches the tutorial cinematic, by
        // which time the AB event has fired.
        Boot();
        Assert.True(WaitUntil(() => SceneManager.GetActiveScene().name == "SplashScreen", 2f));
        Wait(2.5f);
        Tap();
        Assert.True(WaitUntil(() => Find<TutoCinematique>() != null, 5f));
        Wait(0.5f);
        Assert.Contains(Event("AB").Data["segmentAB"], new object[] { 0, 1 });

        // A run that completes a challenge (four of five bots lost before), then the continue.
        ToLevel(1, () =>
        {
            ObscuredPrefs.SetInt("StoryProgression", 3);
            ObscuredPrefs.SetString("CurentChallenge", "[5,4];[0,0];[1,0]");
        });
        Launch();
        GameOverView view = JumpOff();
        var over = Event("gameOver").Data;
        // Boxed values are compared with their types, so BotCount must be the string "2" and
        // BestDistance the float 0f; an int 0 there would fail.
        Assert.Equal(new object[] { "2", 0, 0, 0, 0f }, new[] { "BotCount", "gold", "level", "cost", "BestDistance" }.Select(k => over[k]));
        // Distance goes through Convert.ToSingle because only its sign is checked, not its boxed
        // type.
        Assert.True(Convert.ToSingle(over["Distance"]) > 0);
        Assert.Equal("Death", over["DeathReason"]);

        Assert.True(WaitUntil(() => Find<ChallengeViewPanel>()?.NextBtn.activeInHierarchy == true, 20f));
        var collect = Event("CollectChallenge").Data;
        Assert.Equal(new object[] { "2", 5, 0 }, new[] { "BotCount", "ChallengeID", "level" }.Select(k => collect[k]));
        Click("NextBtn");
        Assert.True(WaitUntil(() => view.AdButton.activeInHierarchy, 20f));

        // The continue plays a "rewardedVideo" placement and revives the bot in the same run.
        Click("AdButton");
        Assert.Equal(new[] { "rewardedVideo" }, Videos());
        Assert.True(Find<Player>().IsAlive());
        var ad = Event("OnAd").Data;
        // Gold is read at assert time, after any reward, and compared with what OnAd carried.
        Assert.Equal(new object[] { "2", true, "Continue Level", ObscuredPrefs.GetInt("Gold", 0), 0, "" }, new[] { "BotCount", "Accepted", "Source", "Gold", "level", "ChallengeSwap" }.Select(k => ad[k]));
        var fb = Assert.Single(SdkHost.FacebookAppEvents).Parameters;
        // Checks the one app event's name with its content id and success flag as a single tuple.
        Assert.Equal(("ad_accepted", "OnAd", "true"), (SdkHost.FacebookAppEvents[0].Name, fb["fb_content_id"], fb["fb_success"]));
        Assert.Empty(Engine.Exceptions);
    }
}
