/*
 * Checks booting: the Boot scene saves the app version to obscured prefs within 0.1 s, moves to
 * the splash screen by 0.3 s, and a later boot keeps a saved bot count.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>Boot.</summary>
public class StartTests : GameTest
{
    [Fact]
    public void BootSavesVersionAndGoesToSplashScreen()
    {
        Boot();
        Assert.Equal("Boot", SceneManager.GetActiveScene().name);
        Wait(0.1f);
        Assert.Equal(Application.version, ObscuredPrefs.GetString("Version", "0"));
        Assert.Equal("Boot", SceneManager.GetActiveScene().name);
        Wait(0.2f);
        Assert.Equal("SplashScreen", SceneManager.GetActiveScene().name);
        Assert.NotNull(Find<CosmobotSplashScreen>());

        // A nonzero bot count set before rebooting shows that booting again leaves earlier
        // progress unchanged.
        ObscuredPrefs.SetInt("BotCount", 3);
        Boot();
        Assert.Equal(3, ObscuredPrefs.GetInt("BotCount", 0));
    }
}
