using System.Linq;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityStandIn;
using Xunit;
using static Host.Scenes.LevelComponentScene;

/// <summary>The tutorial intro, tips and story progression, the wave dialogue and world card.</summary>
public class StoryTests : GameTest
{
    [Fact]
    public void TheIntroPullsTheCameraBackThroughAHyperJumpIntoTheFirstWorldThenOpensTheMenu()
    {
        Boot();
        Assert.True(WaitUntil(() => SceneManager.GetActiveScene().name == "SplashScreen", 2f));
        Wait(2.5f);
        Tap();
        Assert.True(WaitUntil(() => Find<TutoCinematique>() != null, 3f));
        var intro = Find<TutoCinematique>();
        Wait(2f);
        Assert.Contains(SdkHost.AnalyticsEvents, e => e.Name == "AB" && new[] { 0, 1 }.Contains((int)e.Data["segmentAB"]));
        var rig = Find<CameraRoot>();
        var menu = rig.SplashCanvas.GetComponent<CanvasGroup>();
        Assert.Equal(Host.Scenes.LevelScenes.Meteor.y, rig.transform.position.y, 1);
        Assert.Equal(35f, rig.mainCamera.orthographicSize);
        Assert.True(intro.Meteor.activeInHierarchy);
        Assert.Equal(0f, menu.alpha);

        Wait(3.5f); // the pull-back has begun, the hyper jump with it
        Assert.InRange(rig.transform.position.y, 30f, 290f);
        Assert.InRange(rig.mainCamera.orthographicSize, 15.1f, 34.9f);
        Assert.True(rig.HyperJumpRoot.gameObject.activeSelf);
        Assert.True(intro.Meteor == null);
        Tap(); // the input locker takes it: the bot stays on the pad
        Assert.True(WaitUntil(() => !rig.HyperJumpRoot.gameObject.activeSelf, 10f));
        Assert.True(rig.DistanceToTarget <= 10f);
        Assert.StartsWith("World01", rig.CurrentWorld.name);

        Assert.True(WaitUntil(() => intro.InputLocker == null, 5f));
        Wait(1.1f);
        Assert.Equal(1f, menu.alpha);
        Assert.Equal(Host.Scenes.LevelScenes.CameraSpawn, rig.transform.position);
        Assert.Equal(15f, rig.mainCamera.orthographicSize);
        Assert.True(rig.SplashCanvas.JumpText != null); // no bot launched yet: the jump hint stays, the shop hides
        Assert.False(rig.SplashCanvas.ShopButton.transform.parent.gameObject.activeSelf);
        var player = Find<Player>();
        Assert.Equal(Vector3.zero, player.transform.position);
        Tap();
        Assert.True(WaitUntil(() => player.transform.position.y > 1f, 2f));
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void EachTipShowsAtItsColliderATapOutsideUiClosesItAndTheTapsTakeTheBotToTheShipThenIntoTheBelt()
    {
        ToTutorial();
        var tips = Find<TutoCanvas>();
        var hud = Find<CameraRoot>().PlayerUI;
        Tap();

        foreach (string tip in new[] { "TUTO_JMP", "TUTO_PILE", "TUTO_REACTOR", "TUTO_DEATH" })
        {
            Assert.True(WaitUntil(() => tips.Tips.text == tip, 10f), "no tip " + tip);
            if (tip == "TUTO_DEATH")
                Assert.Equal(0f, Time.timeScale); // stopped when the bottle was emptied, half a second before
            Wait(0.6f);
            Assert.Equal(1f, tips.Group.alpha);
            Assert.True(tips.Hand.activeSelf);
            Assert.Equal(tip != "TUTO_REACTOR", tips.HandVisual.activeSelf);
            Assert.Equal(tip == "TUTO_REACTOR", tips.ArrowVisual.activeSelf);
            if (tip == "TUTO_REACTOR" || tip == "TUTO_DEATH") // these point at the reactor gauge
                Assert.Equal(hud.ReactorRoot.TipToPoint.position, tips.Hand.transform.position);

            Tap(PauseButtonArea.position + PauseButtonArea.size / 2); // a tap landing on the UI (the pause button) leaves the tip
            Assert.True(tips.Hand.activeSelf);
            Tap();
            Assert.False(tips.Hand.activeSelf);
            Assert.True(tips.Checked.activeSelf);
            Wait(0.4f);
            if (tip == "TUTO_JMP") // (after the next ones, the bot lands or the tip comes before the fade ends)
            {
                Assert.Equal(1f, Time.timeScale);
                Wait(0.2f);
                Assert.Equal(0f, tips.Group.alpha);
            }
        }

        // The last tip emptied the bottle in flight, and its tap dashed the bot to the ship.
        var player = Find<Player>();
        Assert.True(WaitUntil(() => tips.Tips.text == "TUTO_ASTEROID", 5f));
        Assert.Equal(1, ObscuredPrefs.GetInt("StoryProgression"));
        Assert.True(player.IsAlive());
        Wait(1.5f);
        Tap(); // closes the tip and hyper-jumps into the belt, with too little fuel to cross it
        Assert.True(WaitUntil(() => tips.Tips.text == "TUTO_FIN_ASTEROID", 15f));
        Assert.True(WaitUntil(() => ObscuredPrefs.GetInt("StoryProgression") == 2, 1f));
        Assert.True(player.IsDead());
        Assert.Equal(1, ObscuredPrefs.GetInt("BotCount")); // the first death's report says to upgrade
        Wait(1f);
        Assert.Equal(TranslationBase.Instance.GetTranslationFor("TUTO_UPGRADE"), Find<GameOverView>().DeathReason.text);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void ANewWaveOpensItsDialogueLineByLineAndAWaveSeenBeforeItsWorldCard()
    {
        LaunchIntoWaveOne();
        var dialogue = Find<CameraRoot>().Dialogue;
        Assert.True(WaitUntil(() => dialogue.Root.activeSelf, 5f));
        Assert.Equal(3, ObscuredPrefs.GetInt("StoryProgression"));
        Assert.Equal(1, ObscuredPrefs.GetInt("BestWave"));
        Assert.Equal("W0_DIAL_000", dialogue.Dialogue.text);
        Click("NextDialogue");
        Click("NextDialogue"); // a quick second tap passes no line
        Wait(0.3f);
        Assert.Equal("W0_DIAL_001", dialogue.Dialogue.text);
        Wait(1f);
        Assert.True(dialogue.Root.activeSelf); // the last line waits for its tap
        Click("NextDialogue");
        Wait(0.8f);
        Assert.False(dialogue.Root.activeSelf);
        Assert.Null(Find<WorldEnterRoot>());

        LaunchIntoWaveOne(); // the next start: wave 1 is known now
        Assert.True(WaitUntil(() => Find<WorldEnterRoot>() != null, 5f));
        var card = Find<WorldEnterRoot>();
        Assert.False(dialogue.Root.activeSelf);
        Assert.Equal("Asteroid Fields", card.Title.text);
        Assert.Same(Resources.Load<Sprite>("Textures/WorldUI/01"), card.ImageTuto.sprite);
        Click("ImageTuto");
        Assert.Null(Find<WorldEnterRoot>());
        Assert.Equal(1f, Time.timeScale);
        Assert.Empty(Engine.Exceptions);
    }

    // ---------------------------------------------------------------------------------------

    /// <summary>The first start, through the intro, to the bot on the pad.</summary>
    void ToTutorial()
    {
        Boot();
        Assert.True(WaitUntil(() => SceneManager.GetActiveScene().name == "SplashScreen", 2f));
        Wait(2.5f);
        Tap();
        Assert.True(WaitUntil(() => Find<TutoCinematique>() != null, 3f));
        var intro = Find<TutoCinematique>();
        Assert.True(WaitUntil(() => intro.InputLocker == null, 20f));
        Wait(0.5f);
    }

    /// <summary>A start with the start-jump upgrade, launched at the top of the gauge: the bot lands in wave 1.</summary>
    void LaunchIntoWaveOne()
    {
        ToEndless(() => ObscuredPrefs.SetInt("StartJump", 2));
        Wait(1f);
        Tap();
        Assert.True(WaitUntil(() => PadGauge() > 0.97f, 3f));
        Tap();
    }
}
