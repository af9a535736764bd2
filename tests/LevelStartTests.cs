/*
 * Checks the level bootstrap by driving the game to the Endless start menu and inspecting what was
 * built: the loaded scenes, the camera rig and its world, the player's spawn point, the saved game
 * mode and the daily collectible count. A second test checks that the shop can open during load.
 */
using System.Linq;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityStandIn;
using Xunit;

/// <summary>Level bootstrap.</summary>
public class LevelStartTests : GameTest
{
    [Fact]
    public void TheLevelIsBuiltWithThePlayerOnThePad()
    {
        ToEndless();
        // The order is checked as well as the names: Endless first, then LevelComponent. Unity's
        // persistent DontDestroyOnLoad scene is filtered out so that objects kept across loads do
        // not count.
        Assert.Equal(new[] { "Endless", "LevelComponent" },
            Enumerable.Range(0, SceneManager.sceneCount).Select(i => SceneManager.GetSceneAt(i).name).Where(n => n != "DontDestroyOnLoad").ToArray());
        var level = Find<LevelControler>();
        var rig = Find<CameraRoot>();
        Assert.Same(rig.gameObject, GameObject.FindGameObjectWithTag("CameraRoot"));
        Assert.NotNull(rig.CurrentWorld);
        Assert.StartsWith("World01", rig.CurrentWorld.name);
        var player = Find<Player>();
        // The player must spawn within one unit of the level's LaunchPoint.
        Assert.True((player.transform.position - level.LaunchPoint.position).magnitude < 1f);
        Assert.Equal(LevelState.Endless, LocalSaveData.instance.GameMode);
        Assert.True(level.DailyChallengeWave.CollectibleCount > 0);
        // The player's daily total is taken from the wave, so the two counts match.
        Assert.Equal(level.DailyChallengeWave.CollectibleCount, player.DailyCollectibleTotalCount);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void TheShopOpensOnLoadWhenAsked()
    {
        ToEndless(openShop: true);
        // The static flag reads false once the level has loaded, so a request to open the shop
        // lasts for one load only.
        Assert.False(LevelControler.s_openShopOnLoad);
        var shop = Find<CameraRoot>().ShopRoot;
        Assert.True(shop.gameObject.activeInHierarchy);
        Assert.Empty(Engine.Exceptions);
        // Time is stopped while the shop is open.
        Assert.Equal(0f, Time.timeScale);
        Assert.Empty(Engine.Exceptions);
    }
}
