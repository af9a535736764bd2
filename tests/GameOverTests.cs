using System;
using System.Linq;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityStandIn;
using Xunit;

/// <summary>R16 death and game-over report, R17 continue after a rewarded ad, R19 daily-challenge result.</summary>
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

    /// <summary>The contact the engine delivers when the bot touches a pickup.</summary>
    static void Touch(Player player, Component pickup)
    {
        Messages.Send(player.gameObject, "OnTriggerEnter2D", pickup.GetComponent<Collider2D>());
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
        Assert.StartsWith("GO_SPACE_", view.DeathReason.text);

        Assert.True(WaitUntil(() => view.Challenge.NextBtn.activeInHierarchy, 3f));
        Click("NextBtn");
        Assert.True(WaitUntil(() => view.MeterProgression.text != "", 3f));
        Tap();
        Assert.True(view.RestartBtn.activeInHierarchy && view.AdButton.activeInHierarchy && view.ShopButton.gameObject.activeInHierarchy);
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
}
