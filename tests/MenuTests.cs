/*
 * Drives the start menu, mode switching, the pause menu, the prototype hub scenes, the menu list's
 * drag and drop and the tools scene. Each test asserts on live objects, saved values, what SdkHost
 * records and scene names. Saved values are set before the next ToEndless so that the load reads
 * them. Every test also checks that the engine recorded no exceptions. Helpers at the end count
 * the reactor gauges, report which hub panels exist, replay a pointer drag in event order and read
 * a PNG's pixel size.
 */
using System;
using System.IO;
using System.Linq;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityStandIn;
using Xunit;
using Host.Scenes;

/// <summary>The start menu, the mode switch, pause, the scene helpers, the menu's drag and drop, the tools.</summary>
public class MenuTests : GameTest
{
    [Fact]
    public void TheStartMenuShowsTheGoldOnlyWhatTheSaveHasOpenedAndGoesAtTheJump()
    {
        Boot();
        // Set after Boot but before ToEndless, so the menu reads this value when it builds.
        ObscuredPrefs.SetInt("Gold", 1234567);
        ToEndless();
        var menu = Find<CameraRoot>().SplashCanvas;
        var group = menu.GetComponent<CanvasGroup>();
        // 1234567 is shown in groups of three with spaces between them and a trailing space.
        Assert.Equal("1 234 567 ", menu.GoldView.CoinLabel.text);
        Wait(1f); // the bot out of the pad's door
        // Unity's overloaded equality makes a destroyed object compare equal to null, so this
        // checks that the jump text is gone after a second.
        Assert.True(menu.JumpText == null);
        Assert.True(menu.ShopButton.transform.parent.gameObject.activeSelf);
        // UIHost.Click returns false for these three, so a save without story progress gives no
        // way into the challenges, the daily challenge or the daily box.
        Assert.False(UIHost.Click("ChallengeButton"));
        Assert.False(UIHost.Click("DailyChallengeButton"));
        Assert.False(UIHost.Click("Visual")); // the daily box
        Assert.False(menu.GiftPanel.gameObject.activeSelf);
        Assert.Null(GameObject.Find("FBButton"));
        Assert.False(SdkHost.BannerShowing);

        menu.InvisibleButtonClick(); // its button, hidden by Initialise, has no other way in
        Wait(0.3f);
        // The first hidden click fades the menu out and the second fades it back in.
        Assert.Equal(0f, group.alpha);
        menu.InvisibleButtonClick();
        Wait(0.3f);
        Assert.Equal(1f, group.alpha);

        // Tapping launches the run. The menu fades out and stops taking input, and the banner ad
        // shows. The menu object is then destroyed within five seconds.
        Tap();
        Wait(0.3f);
        Assert.Equal(0f, group.alpha);
        Assert.False(group.interactable);
        Assert.True(SdkHost.BannerShowing);
        Assert.True(WaitUntil(() => menu == null, 5f));

        // With story progress 3 and a best wave of 2, the next load shows the challenge, daily and
        // daily box buttons and the gift panel.
        ObscuredPrefs.SetInt("StoryProgression", 3);
        ObscuredPrefs.SetInt("BestWave", 2);
        ToEndless();
        menu = Find<CameraRoot>().SplashCanvas;
        Assert.True(menu.ChallengeButton.Root.activeSelf);
        Assert.True(menu.DailyBtn.Root.activeSelf);
        Assert.True(menu.DailyBox.Root.activeSelf);
        Assert.True(menu.GiftPanel.gameObject.activeSelf);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void TheWorldPortalSwapsTheModeInPlaceAndTheMenuSwitchLoadsTheDailySceneAndBack()
    {
        Boot();
        ObscuredPrefs.SetInt("ReactorLevel", 3);
        ObscuredPrefs.SetInt("StoryProgression", 3);
        ObscuredPrefs.SetInt("BestWave", 2);
        ToEndless();
        var rig = Find<CameraRoot>();
        var level = Find<LevelControler>();
        var portal = rig.CurrentWorld.DailyButton;
        // With these saved values the Endless run shows four reactor gauges.
        Assert.Equal(4, Gauges());

        Click("DailyChallengeButton"); // the start menu's, which opens the portal in the world
        Wait(1f);
        Assert.Equal(LevelState.DailyChallenge, level.State);
        Assert.Equal(LevelState.DailyChallenge, LocalSaveData.instance.GameMode);
        Assert.Equal(2, Gauges()); // the daily challenge's fixed stats
        Assert.True(portal.portalGo.activeSelf);
        // Compared to one decimal place, so the portal is checked to have grown to full size after
        // the one-second wait.
        Assert.Equal(1f, portal.portalTransform.localScale.x, 1);
        Assert.Equal(0f, rig.SplashCanvas.GetComponent<CanvasGroup>().alpha);
        Assert.Equal(1f, rig.DailyChallengePanel.GetComponent<CanvasGroup>().alpha);
        Assert.True(rig.PlayerUI.DailyCollectibleRoot.gameObject.activeSelf);
        Assert.False(rig.PlayerUI.FuelCollectRoot.gameObject.activeSelf);

        Click("Portal"); // its touch closes it
        Wait(1.5f);
        Assert.Equal(LevelState.Endless, level.State);
        Assert.Equal(LevelState.Endless, LocalSaveData.instance.GameMode);
        Assert.Equal(4, Gauges());
        Assert.False(portal.portalGo.activeSelf);
        Assert.Equal(1f, rig.SplashCanvas.GetComponent<CanvasGroup>().alpha);
        // Leaving the daily challenge keeps the saved reactor level, so its fixed stats are not
        // written into the save.
        Assert.Equal(3, ObscuredPrefs.GetInt("ReactorLevel"));

        // Unlike the portal, this button loads a separate scene. WaitUntil polls for the scene
        // name and a live player and returns false if five seconds pass first.
        Click("SwitchModeButton");
        Assert.True(WaitUntil(() => SceneManager.GetActiveScene().name == "DailyChallenge" && Find<Player>() != null, 5f));
        Wait(1f);
        Assert.Equal(LevelState.DailyChallenge, LocalSaveData.instance.GameMode);
        Assert.Equal(2, Gauges());
        Assert.False(UIHost.Click("ChallengeButton")); // no challenge panel in daily mode
        Click("SwitchModeButton");
        Assert.True(WaitUntil(() => SceneManager.GetActiveScene().name == "Endless" && Find<Player>() != null, 5f));
        Wait(1f);
        Assert.Equal(LevelState.Endless, Find<LevelControler>().State);
        Assert.Equal(LevelState.Endless, LocalSaveData.instance.GameMode);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void TheAppPausingInARunOpensThePauseMenuWhichResumesOrRestartsTheLevel()
    {
        ToEndless();
        var pause = Find<CameraRoot>().PauseUI;
        Engine.Pause(true); // before the launch: no pause menu
        Engine.Pause(false);
        Wait(1f); // the bot out of the pad's door
        Assert.False(pause.Fader.gameObject.activeSelf);

        // The run has to be launched and running before a pause opens the menu.
        Tap();
        Wait(2f);
        // Pausing and then resuming the engine stands for the app going to the background and
        // coming back.
        Engine.Pause(true);
        Engine.Pause(false);
        Wait(0.3f);
        Assert.True(pause.Fader.gameObject.activeSelf);
        Assert.Equal(Vector3.one, pause.Panel.transform.localScale);
        Assert.Equal(0f, Time.timeScale);
        // The bot count and the title are checked against exact strings.
        Assert.Equal("探险次数 :0001", pause.BotCountText.text);
        Assert.Equal("暂停", GameObject.Find("PauseTitle (3)").GetComponent<UnityEngine.UI.Text>().text);

        Click("ResumeButton");
        Engine.Pause(true); // time is still stopped while it closes: it does not open again
        Engine.Pause(false);
        Wait(0.5f);
        Assert.False(pause.Fader.gameObject.activeSelf);
        Assert.Equal(1f, Time.timeScale);

        var level = Find<LevelControler>();
        Click("PauseButton");
        Click("RestartButton");
        // Restart asks for confirmation before anything is reloaded.
        Assert.Equal("Restart this run? The bot is lost.", Find<Popup>().MessageLabel.text);
        Click("ValidateButton");
        // The old controller reference is destroyed by the reload, so the test waits for a
        // different, live instance.
        Assert.True(WaitUntil(() => Find<LevelControler>() != null && Find<LevelControler>() != level, 5f));
        Assert.Equal("Endless", SceneManager.GetActiveScene().name);
        // The restarted level runs with time flowing again.
        Assert.Equal(1f, Time.timeScale);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void TheHubButtonsSwitchItsPanelsAndEachLoaderLoadsItsScene()
    {
        Boot();
        // Loading the loader scene leads on its own to the hub within five seconds.
        SceneManager.LoadScene(PrototypeScenes.Loader);
        Assert.True(WaitUntil(() => SceneManager.GetActiveScene().name == PrototypeScenes.Hub, 5f));
        Assert.NotNull(Find<LoadingScene>());

        Click("ChallengesButton");
        // Panels returns flags in the order hub, level, garage, back. The challenges button leaves
        // only the level panel present.
        Assert.Equal(new[] { false, true, false, false }, Panels());
        Click("GarageButton");
        Assert.Equal(new[] { false, false, true, false }, Panels());
        Click("BackButton");
        Assert.Equal(new[] { true, false, false, true }, Panels());

        var hub = Find<Back_BTN>();
        Click("ReloadButton");
        // Checked without a wait: the reload replaces the hub at once, so the old Back_BTN is
        // already destroyed and a new one exists.
        Assert.True(hub == null && Find<Back_BTN>() != null);

        Click("PlayButton");
        // Play swaps the idle ship for the moving one at once. The scene changes between 0.3 and
        // 0.5 seconds later.
        Assert.NotNull(GameObject.Find("Ship_GO"));
        Assert.Null(GameObject.Find("Ship_Idle"));
        Wait(0.3f);
        Assert.Equal(PrototypeScenes.Hub, SceneManager.GetActiveScene().name);
        Wait(0.2f);
        Assert.Equal(PrototypeScenes.Menu, SceneManager.GetActiveScene().name);

        Click("HubButton");
        Assert.Equal(PrototypeScenes.Hub, SceneManager.GetActiveScene().name);
        Click("ToolsButton");
        Assert.Equal(PrototypeScenes.Tools, SceneManager.GetActiveScene().name);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void APatchDraggedOutOfTheMenuListSticksToTheFloorWhileASidewaysDragScrollsTheList()
    {
        Boot();
        SceneManager.LoadScene(PrototypeScenes.Menu);
        Wait(0.2f);
        var items = Engine.Live<MenuListItem>().ToList();
        // One list item is expected per patch, and each starts with the blank sprite.
        Assert.Equal(PrototypeScenes.PatchCount, items.Count);
        Assert.All(items, i => Assert.Same(Host.Build.Blank, i.ImgItem.sprite));
        var content = Find<MenuDialog>().Content;

        // Sideways: the list scrolls.
        Drag(items[0], new Vector2(540, 1500), new Vector2(-10, 0), new Vector2(400, 1500), new Vector2(400, 1500));
        // Only OnDrag deltas move the content. Traced through Drag: OnBeginDrag carries -10, the
        // first OnDrag carries 400 - 540 + 10 = -130 and the second carries 0, so the list ends at
        // -130 rather than -140.
        Assert.Equal(-130f, content.localPosition.x, 1);
        Assert.Null(GameObject.Find("Patch"));

        // Upward or downward: the item's sprite becomes a patch that follows the pointer into the world.
        GameObject patch = null;
        float draggedY = 0;
        // The drag starts downward (0, -10), passes screen height 800 and is released at 480. The
        // callback samples the patch between the two OnDrag calls.
        Drag(items[1], new Vector2(540, 1500), new Vector2(0, -10), new Vector2(540, 800), new Vector2(540, 480),
            () => { patch = GameObject.Find("Patch"); draggedY = patch.transform.position.y; });
        Assert.Equal(-1.67f, draggedY, 1); // it followed the pointer while dragging
        Wait(0.1f);
        // On release the patch is reparented to the floor and placed at (0, -5), whatever the
        // pointer's last position was.
        Assert.Equal("Floor", patch.transform.parent.name);
        Assert.Equal(0f, patch.transform.position.x, 3);
        Assert.Equal(-5f, patch.transform.position.y, 3);
        Assert.Equal(SpriteMaskInteraction.VisibleInsideMask, patch.GetComponent<SpriteRenderer>().maskInteraction);
        // The dialog clears its dragged item once the drag ends.
        Assert.Null(Find<MenuDialog>().DragItem);
        Assert.Same(items[1].transform, items[1].ImgItem.transform.parent); // the item keeps its icon
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void TheToolsSortTheChallengesCaptureFramesLogTheDaySeedAndTheDebugItemsRemoveThemselves()
    {
        Boot();
        string log = Printed(() =>
        {
            SceneManager.LoadScene(PrototypeScenes.Tools);
            Wait(0.2f);
        });
        // The tools scene prints ten numbers from System.Random seeded with the day of the year.
        // The same seed replays the same sequence here. Each number is in [10000, 99999), because
        // Next's upper bound is exclusive.
        var seeded = new System.Random(DateTime.Today.DayOfYear);
        string numbers = string.Join(Environment.NewLine, Enumerable.Range(0, 10).Select(_ => seeded.Next(10000, 99999)));
        Assert.Contains(numbers, log);
        // The debug objects remove themselves when the tools scene loads.
        Assert.Null(GameObject.Find("GiveGoldButton"));
        Assert.Null(GameObject.Find("DeleteSaveButton"));
        Assert.Null(GameObject.Find("FpsCounter"));

        var editor = Find<ChallengeManagerEditor>();
        var list = editor.Challenges.Challenges;
        // The list is reversed so that sorting has something to reorder. Each flag acts after a
        // short wait and is checked with ordinal order.
        list.Reverse();
        editor.SortByName = true; // ticked in the inspector
        Wait(0.05f);
        Assert.Equal(list.Select(c => c.Definition).OrderBy(d => d, StringComparer.Ordinal), list.Select(c => c.Definition));
        // Reversed again before sorting by ID, so the IDs 0 to n-1 must come back in sequence.
        list.Reverse();
        editor.SortByID = true;
        Wait(0.05f);
        Assert.Equal(Enumerable.Range(0, list.Count), list.Select(c => c.Id));
        // This sorts by action name and then renumbers the IDs to match the new positions.
        editor.SetIdToOrder = true;
        Wait(0.05f);
        Assert.Equal(list.Select(c => c.Action.ToString()).OrderBy(a => a, StringComparer.Ordinal), list.Select(c => c.Action.ToString()));
        Assert.Equal(Enumerable.Range(0, list.Count), list.Select(c => c.Id));
        // Each flag resets itself after it has acted.
        Assert.False(editor.SetIdToOrder || editor.SortByID || editor.SortByName);

        for (int capture = 0; capture < 2; capture++) // a second capture counts its frames from 0 again
        {
            // Space starts a capture, which writes three frames and an atlas under ScreenShots in
            // the data path.
            InputHost.Key(KeyCode.Space);
            Wait(2f);
            string shots = Path.Combine(Application.dataPath, "ScreenShots");
            Assert.Equal(new[] { "0.png", "1.png", "2.png" }, Directory.GetFiles(Path.Combine(shots, "Frames")).Select(Path.GetFileName).OrderBy(f => f));
            Assert.Equal((8, 8), PngSize(Path.Combine(shots, "Frames", "0.png")));
            Assert.Equal((16, 16), PngSize(Path.Combine(shots, "Atlas", "Burst.png"))); // 4 frames of 8 x 8
            Assert.Empty(Engine.Exceptions);
        }
    }

    // ---------------------------------------------------------------------------------------

    int Gauges()
    {
        // The reactor root's SubGauge is a live ReactorGauge too, so it is left out of the count.
        var template = Find<CameraRoot>().PlayerUI.ReactorRoot.SubGauge;
        return Engine.Live<ReactorGauge>().Count(g => g != template);
    }

    /// <summary>
    /// Order matters: tests compare the flags positionally as hub, level, garage, back.
    /// </summary>
    static bool[] Panels() =>
        new[] { "BG_HUB", "BG_Level", "BG_Garage", "BG_Back" }.Select(n => GameObject.Find(n) != null).ToArray();

    /// <summary>A drag on a list item, its handlers called in the event system's order.</summary>
    static void Drag(MenuListItem item, Vector2 from, Vector2 firstDelta, Vector2 over, Vector2 to, Action whileOver = null)
    {
        // Every event is built on the current EventSystem with only a position and a delta set.
        PointerEventData At(Vector2 position, Vector2 delta = default) =>
            new PointerEventData(EventSystem.current) { position = position, delta = delta };
        item.OnPointerDown(At(from));
        // Drag begins one delta past the press, carrying that delta.
        item.OnBeginDrag(At(from + firstDelta, firstDelta));
        // Each delta is measured from the previous event's position. With the sideways drag, the
        // deltas -10, -130 and 0 add up to the full -140 movement.
        item.OnDrag(At(over, over - from - firstDelta));
        // Runs between the two OnDrag calls, so the caller can read mid-drag state before release.
        whileOver?.Invoke();
        item.OnDrag(At(to, to - over));
        item.OnEndDrag(At(to));
        item.OnPointerUp(At(to));
    }

    static (int, int) PngSize(string path)
    {
        // In a PNG, the 8-byte signature is followed by the IHDR chunk's length and type (4 bytes
        // each). Width therefore starts at byte 16 and height at byte 20.
        byte[] png = File.ReadAllBytes(path);
        // Reads a big-endian 32-bit value. For example, bytes 0, 0, 0, 8 give 8.
        int Int(int at) => (png[at] << 24) | (png[at + 1] << 16) | (png[at + 2] << 8) | png[at + 3];
        return (Int(16), Int(20));
    }
}
