using System;
using System.Linq;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityStandIn;
using Xunit;

/// <summary>Death and the game-over report, continuing after a rewarded ad, the daily-challenge result, rate-us.</summary>
public class GameOverTests : GameTest
{
    /// <summary>Waits for the pad, takes off and lands on the first planet; returns once input is free again.</summary>
    Player ToFirstPlanet()
    {
        var player = Find<Player>();
        Wait(4f);
        Tap();
        Assert.True(WaitUntil(() => player.Visor.activeSelf, 10f));
        Wait(2f);
        return player;
    }

    /// <summary>From a fresh start to the daily challenge level (start menu mode switch).</summary>
    void ToDaily()
    {
        ToEndless();
        Click("SwitchModeButton");
        Assert.True(WaitUntil(() => SceneManager.GetActiveScene().name == "DailyChallenge" && Find<Player>() != null, 10f));
    }

    [Fact]
    public void ADeathBanksTheGoldAndShowsTheReport()
    {
        ToEndless();
        ObscuredPrefs.SetInt("StoryProgression", 3);
        var player = ToFirstPlanet();
        Touch(player, Engine.Live<Coin>().First());
        Assert.Equal(1, player.RunInformation.GetRunGold());

        Tap();
        Assert.True(WaitUntil(() => player.IsDead(), 30f));
        Assert.Equal(2, ObscuredPrefs.GetInt("BotCount"));
        Assert.Equal(1, ObscuredPrefs.GetInt("Gold"));
        Assert.Contains(SdkHost.AnalyticsEvents, e => e.Name == "gameOver");
        Wait(1.3f);
        Assert.Null(Find<GameOverView>());
        Assert.True(WaitUntil(() => Find<GameOverView>() != null, 0.5f));

        var view = Find<GameOverView>();
        int meters = (int)ObscuredPrefs.GetFloat("BestRun");
        Assert.True(meters > 0);
        Assert.Contains(meters, LocalSaveData.instance.GetDeathPosition());
        Assert.Equal("探险次数: 0002", view.BotCount.text);
        Assert.Equal(player.RunInformation.DeathrReason, view.DeathReason.text);
        Assert.DoesNotContain("GO_", view.DeathReason.text);

        Assert.True(WaitUntil(() => view.Challenge.NextBtn.activeInHierarchy, 3f));
        Click("NextBtn");
        Assert.True(WaitUntil(() => view.MeterProgression.text != "", 3f));
        Tap(); // skips the count-ups: the buttons come at once
        Assert.True(WaitUntil(() => view.AdButton.activeInHierarchy, 0.4f));
        Assert.True(view.RestartBtn.activeInHierarchy && view.ShopButton.gameObject.activeInHierarchy);
        Assert.Equal(PlanetTools.GetReadableInt(meters) + " m", view.MeterProgression.text);
        Assert.True(view.BestRun.activeSelf);
        Assert.Equal("新记录", view.BestFixText.text);
        Assert.Equal(view.MeterProgression.text, view.BestMeterText.text);
        Assert.Equal(PlanetTools.GetReadableInt(1), view.coinRunText.text);
        Assert.Equal(PlanetTools.GetReadableInt(1), view.CoinTotalText.text);

        Click("RestartBtn");
        Assert.True(WaitUntil(() => Find<Player>() != null && Find<Player>() != player, 5f));
        Assert.Equal("Endless", SceneManager.GetActiveScene().name);
        Assert.Empty(Engine.Exceptions);
    }

    /// <summary>Dies on the way from the first planet and waits for the report's buttons; returns the dead bot.</summary>
    Player ToGameOver()
    {
        var player = ToFirstPlanet();
        Tap();
        Assert.True(WaitUntil(() => player.IsDead(), 30f));
        Assert.True(WaitUntil(() => Find<GameOverView>() != null && Find<GameOverView>().AdButton.activeInHierarchy, 5f));
        return player;
    }

    void Restart()
    {
        var player = Find<Player>();
        Click("RestartBtn");
        Assert.True(WaitUntil(() => Find<Player>() != null && Find<Player>() != player, 5f));
        Wait(1f);
    }

    [Fact]
    public void AGameOverAsksForARatingUntilOneOfItsButtonsIsPressed()
    {
        ToEndless();
        ToGameOver();
        Assert.True(WaitUntil(() => CosmoRateUsPopup.IsOpen, 1f));
        Wait(0.6f);
        Assert.True(Find<CosmoRateUsPopup>().Hand.activeSelf);
        Click("RateCancelButton");
        Assert.Equal(1, PlayerPrefs.GetInt("Rated", 0));
        Assert.Empty(Engine.OpenedUrls);
        Assert.False(CosmoRateUsPopup.IsOpen);
        Wait(0.5f);
        Assert.Null(Find<CosmoRateUsPopup>());

        // Rated: the next game over does not ask.
        Restart();
        ToGameOver();
        Wait(1f);
        Assert.Null(Find<CosmoRateUsPopup>());

        // Not rated (as after a save without it): asked again; accepting opens the store page.
        PlayerPrefs.SetInt("Rated", 0);
        Restart();
        ToGameOver();
        Assert.True(WaitUntil(() => CosmoRateUsPopup.IsOpen, 1f));
        Click("RateAcceptButton");
        string package = Purchaser.s_starterPack.Substring(0, Purchaser.s_starterPack.LastIndexOf('.')); // the store products' prefix
        Assert.Equal("market://details?id=" + package, Assert.Single(Engine.OpenedUrls));
        Assert.Equal(1, PlayerPrefs.GetInt("Rated", 0));
        Wait(0.5f);
        Assert.Null(Find<CosmoRateUsPopup>());
        Assert.Contains(SdkHost.Sounds, s => s.Path == "event:/UI/UI_Gen_Clic");
        Assert.Contains(SdkHost.Sounds, s => s.Path == "event:/UI/UI_Gen_NO_Clic");
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void WithTheFirstTankUpgradeAffordableOnlyTheShopGoesOn()
    {
        Boot(); // as ToEndless, with coins saved from earlier runs
        ObscuredPrefs.SetInt("BotCount", 1);
        ObscuredPrefs.SetInt("Gold", Host.Assets.PlayerPrefab.FuelTankerLevels[1].cost + 10);
        Assert.True(WaitUntil(() => SceneManager.GetActiveScene().name == "SplashScreen", 2f));
        Wait(2.5f);
        Tap();
        Assert.True(WaitUntil(() => Find<Player>() != null, 5f));
        Wait(1f);
        var player = ToGameOver();

        Assert.False(Find<GameOverView>().RestartBtn.GetComponent<Button>().interactable);
        Assert.False(UIHost.Click("RestartBtn"));
        Click("GameOverShopButton");
        Assert.True(WaitUntil(() => Find<Player>() != null && Find<Player>() != player, 5f));
        Assert.Equal("Endless", SceneManager.GetActiveScene().name);
        Assert.True(Find<CameraRoot>().ShopRoot.gameObject.activeInHierarchy);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void WatchingTheAdContinuesTheRun()
    {
        ToEndless();
        var player = ToGameOver();
        var view = Find<GameOverView>();
        Assert.True(view.AdButton.GetComponent<Button>().interactable);
        float deathHeight = player.transform.position.y;

        Click("AdButton");
        Assert.Contains(SdkHost.Ads, a => a.PlacementId == "rewardedVideo" && a.Result == "Finished");
        Assert.False(view.gameObject.activeSelf);
        Assert.True(player.IsAlive());
        var ad = SdkHost.AnalyticsEvents.Single(e => e.Name == "OnAd");
        Assert.Equal(true, ad.Data["Accepted"]);
        Assert.Equal("Continue Level", ad.Data["Source"]);
        Assert.Contains(SdkHost.FacebookAppEvents, e => e.Name == "ad_accepted");

        // The bot flies up to the patterns rebuilt above it and lands there; the death stays counted once.
        Assert.True(WaitUntil(() => player.Visor.activeSelf, 10f));
        Assert.True(player.transform.position.y > deathHeight + 50);
        Assert.Equal(2, ObscuredPrefs.GetInt("BotCount"));
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void ADailyWinKeepsItsStarsAndUnlocksTheWeekSkin()
    {
        // Every other day of this week is won already (days to come too, so that any weekday will do).
        DateTime today = DailyChallengeManager.GetUTC7Date().Date;
        DateTime monday = today.AddDays(-(((int)today.DayOfWeek + 6) % 7));
        ToDaily();
        for (int i = 0; i < 7; i++)
        {
            string day = DailyChallengeData.GetDateKey(monday.AddDays(i));
            if (monday.AddDays(i) != today)
                ObscuredPrefs.SetString(day, day + ";1000;1");
        }
        var player = ToFirstPlanet();
        var level = Find<LevelControler>();
        Touch(player, Engine.Live<Coin>().First());
        foreach (var bolt in Engine.Live<Daily_Collectible>().ToList())
            Touch(player, bolt);
        Wait(0.5f);
        // The day's patterns decide how many bolts the first ones hold: the stars follow from the count.
        int bolts = player.DailyCollectibleCount, total = player.DailyCollectibleTotalCount;
        Assert.True(total > 0);

        level.LandOnShip(); // the job's entry: the landing on the ship that ends the day's patterns
        var view = Find<GameOverView>();
        Assert.True(view.PanelRoot_Daily.activeSelf);
        Assert.False(view.PanelRoot.activeSelf);
        Skin skin = view.Calendar.RewardSkin;
        Assert.True(WaitUntil(() => view.CardRoot.activeInHierarchy, 5f));
        Assert.Equal(PlanetTools.GetReadableInt(bolts), view.boulonText_Daily.text);
        Assert.Equal(new[] { true, bolts >= total / 2, bolts >= total }, view.Stars.Select(s => s.activeSelf));
        Assert.Equal(PlanetTools.GetReadableInt(0), view.CoinTotalText_Daily.text);
        Assert.True(PurchaseSaver.HasSkin(skin.ProductName));
        Assert.Equal("New bot!", view.CardTitle.text);
        string key = DailyChallengeData.GetDateKey(today);
        string[] saved = ObscuredPrefs.GetString(key).Split(';');
        int stars = 1 + (bolts > total / 2 ? 1 : 0) + (bolts >= total ? 1 : 0);
        Assert.Equal(new[] { key, level.GetProgression().ToString(), stars.ToString() }, saved);

        Wait(1f);
        Click("CardLocker");
        Assert.True(WaitUntil(() => view.RestartBtn_daily.activeInHierarchy, 3f));
        Assert.DoesNotContain("event:/SD/UI/SFX_UI_Count_Lp_01", SdkHost.PlayingSounds); // the bolts' count has ended
        Assert.True(view.CardRoot.GetComponentInChildren<LootboxCard>() == null);
        Assert.Equal(1, ObscuredPrefs.GetInt("BotCount"));
        Assert.Equal(0, ObscuredPrefs.GetInt("Gold"));
        Assert.Equal(0f, ObscuredPrefs.GetFloat("BestRun"));
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void ADailyDeathShowsTheFirstRunTipAndAContinueTakesTheBoltsBack()
    {
        ToDaily();
        var player = ToFirstPlanet();
        var bolts = Engine.Live<Daily_Collectible>().ToList(); // none on days whose bolts come later
        foreach (var bolt in bolts)
            Touch(player, bolt);
        Touch(player, Engine.Live<Coin>().First());
        Wait(0.5f);
        Assert.Equal(bolts.Count, player.DailyCollectibleCount);

        Tap();
        Assert.True(WaitUntil(() => player.IsDead(), 30f));
        Assert.True(WaitUntil(() => Find<GameOverView>() != null && Find<GameOverView>().AdButton_daily.activeInHierarchy, 5f));
        var view = Find<GameOverView>();
        // The first run's tip (BotCount 1) on the daily panel, no star for a death, the run's gold in the total.
        Assert.Equal("Spend your coins in the shop to go further.", view.DeathReason_Daily.text);
        Assert.Equal(1f, view.DeathRoot_Daily.transform.localScale.x);
        Assert.DoesNotContain(view.Stars, s => s.activeSelf);
        Assert.Equal(PlanetTools.GetReadableInt(player.Charac.CurrentGold), view.CoinTotalText_Daily.text);
        string key = DailyChallengeData.GetDateKey(DailyChallengeManager.GetUTC7Date());
        Assert.EndsWith(";0", ObscuredPrefs.GetString(key));
        Assert.Equal(0, ObscuredPrefs.GetInt("Gold"));
        Assert.Equal(1, ObscuredPrefs.GetInt("BotCount"));

        // Continue: the bolts of the last patterns are taken back, and those patterns come again, full.
        Click("AdButton_daily");
        Assert.Equal(0, player.DailyCollectibleCount);
        Assert.True(Engine.Live<Daily_Collectible>().Count() >= bolts.Count);
        Assert.True(WaitUntil(() => player.Visor.activeSelf, 10f));
        Assert.Empty(Engine.Exceptions);
    }
}
