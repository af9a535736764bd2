/*
 * Plays the splash screen. Taps that come too early or land on UI are ignored, and a later tap
 * loads the tutorial with no bots, or Endless through the loading screen with one. A last test
 * checks how translation lookups fall back.
 */
using System.Linq;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityStandIn;
using Xunit;

/// <summary>The splash screen, the loading screen, translation.</summary>
public class SplashTests : GameTest
{
    void ToSplash()
    {
        Boot();
        Assert.True(WaitUntil(() => SceneManager.GetActiveScene().name == "SplashScreen", 2f));
    }

    [Fact]
    public void EarlyTapsAndTapsOnUiAreIgnoredThenATapLoadsTheTutorial()
    {
        ToSplash();
        Wait(1f);
        // A tap one second in is too early and changes nothing two seconds later.
        Tap();
        Wait(2f);
        Assert.Equal("SplashScreen", SceneManager.GetActiveScene().name);
        Assert.Contains(SdkHost.Sounds, s => s.Path == "event:/MUSIC/MUS_SplashScreen_01" && s.Action == "Start");

        // Builds a UI image on the UI layer whose hit area covers the tap point, so a tap there
        // lands on UI and is ignored.
        var ui = Host.Build.Child<UnityEngine.UI.Image>("Banner", new GameObject("Canvas", typeof(RectTransform)).transform);
        ui.gameObject.layer = LayerMask.NameToLayer("UI");
        Host.Build.Hit(ui, new Rect(0, 0, 100, 100));
        Tap(new Vector2(50, 50));
        Wait(2f);
        Assert.Equal("SplashScreen", SceneManager.GetActiveScene().name);

        // A tap outside the image loads the tutorial, since no bot is saved.
        Tap(new Vector2(500, 900));
        Assert.True(WaitUntil(() => SceneManager.GetActiveScene().name == "Tuto", 3f));
    }

    [Fact]
    public void WithBotsATapLoadsEndlessThroughTheLoadingScreen()
    {
        Boot();
        // A saved bot makes the tap go to Endless instead.
        ObscuredPrefs.SetInt("BotCount", 1);
        ToSplash();
        Wait(2.5f);
        Tap();
        Wait(0.3f);
        var loading = Find<LoadingScene>();
        Assert.NotNull(loading);
        Assert.Equal("--Loading--", loading.Label.text);
        Assert.Contains(loading.Desc.text, new[] { "Tap to jump from one planet to the next.", "Fuel barrels fill your tank.", "Collect coins to buy upgrades in the shop." });
        Assert.True(loading.Group.blocksRaycasts);
        float angle = loading.LoadIndicator.transform.localRotation.eulerAngles.z;
        Wait(0.4f);
        // The load indicator rotates: its angle changes within 0.4 s.
        Assert.NotEqual(angle, loading.LoadIndicator.transform.localRotation.eulerAngles.z);
        Assert.True(WaitUntil(() => SceneManager.GetActiveScene().name == "Endless", 2f));
        Wait(2f);
        // Two seconds after Endless becomes active, the loading screen has faded to alpha 0 and no
        // longer blocks taps.
        Assert.Equal(0f, loading.Group.alpha, 2);
        Assert.False(loading.Group.blocksRaycasts);
    }

    [Fact]
    public void TranslationFallsBackToEnglishThenFrenchThenTheKey()
    {
        Boot();
        var translation = TranslationBase.Instance;
        // Keys are trimmed of spaces and line breaks before the lookup.
        Assert.Equal("Loading", translation.GetTranslationFor(" UI_LOADING\r\n"));
        translation.ChangeLangage("FR");
        Assert.Equal("Chargement", translation.GetTranslationFor("UI_LOADING"));
        translation.GetEncyclopedia("EN").Pages[0].Add(new Definition("ONLY_EN", "Only {0}", "", ""));
        // A key present only in English is used in French, with {0} filled from the argument to
        // give "Only 3".
        Assert.Equal("Only 3", translation.GetTranslationFor("ONLY_EN", "3"));
        translation.GetEncyclopedia("FR").Pages[0].Add(new Definition("ONLY_FR", "Seulement", "", ""));
        translation.ChangeLangage("EN");
        // A key present only in French is found when English lacks it.
        Assert.Equal("Seulement", translation.GetTranslationFor("ONLY_FR"));
        // An unknown key comes back unchanged.
        Assert.Equal("NO_SUCH_KEY", translation.GetTranslationFor("NO_SUCH_KEY"));
    }
}
