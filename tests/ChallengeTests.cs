/*
 * Drives the game from a fresh boot to check the three active challenges, their panel and payout,
 * reloading a card, the daily-challenge entry and board, the daily leaderboards panel and social
 * sign-in. Most tests pass ActiveChallenges to ToEndless, whose save callback runs after Boot and
 * before the level reads the prefs. Progress is read back from the same "CurentChallenge" string,
 * three "[id,count];" entries in card order. Every test ends by checking that the engine logged no
 * exceptions.
 */
using System;
using System.Linq;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using UnityStandIn;
using Xunit;

/// <summary>Challenges, the daily challenge entry, the daily leaderboards, sign-in and achievements.</summary>
public class ChallengeTests : GameTest
{
    /// <summary>From a fresh start to the Endless start menu with these saved values.</summary>
    void ToEndlessWith(Action save) => ToEndless(save);

    /// <summary>Challenges 3 (take off 5 times), 0 (land 20 times), 1 (collect 100 coins), with these counts.</summary>
    static void ActiveChallenges(int takeOffs, int landings = 0, int coins = 0)
    {
        // The counts follow fixed ids in slot order, so ActiveChallenges(2, 7, 40) saves
        // "[3,2];[0,7];[1,40];".
        ObscuredPrefs.SetInt("StoryProgression", 3);
        ObscuredPrefs.SetString("CurentChallenge", $"[3,{takeOffs}];[0,{landings}];[1,{coins}];");
    }

    static string SavedChallenges => ObscuredPrefs.GetString("CurentChallenge");

    /// <summary>The player taps now and then until the condition holds.</summary>
    bool TapUntil(Func<bool> condition, float maxSeconds)
    {
        // Each pass checks, taps (which runs 0.1 s) and waits 0.9 s, so t counts about one second
        // of game time per tap. The check after the loop still catches a condition met during the
        // last wait.
        for (float t = 0; t < maxSeconds; t += 1f)
        {
            if (condition())
                return true;
            Tap();
            Wait(0.9f);
        }
        return condition();
    }

    /// <summary>
    /// The tests compare these cards index by index with the saved slots, so they rely on hierarchy
    /// order matching slot order.
    /// </summary>
    static ChallengeCard[] Cards(ChallengeViewPanel panel) => panel.ChallengeRoot.GetComponentsInChildren<ChallengeCard>();

    [Fact]
    public void TakeOffsAndLandingsCountTowardsTheActiveChallenges()
    {
        ToEndlessWith(() => ActiveChallenges(0));
        Assert.True(TapUntil(() => SavedChallenges.Contains("[0,1]"), 20f));
        // One take-off and one landing each move their challenge by one. The coin count is left
        // open.
        Assert.Matches(@"^\[3,1\];\[0,1\];\[1,\d+\];$", SavedChallenges);
        // The default of -1 means this also proves that ChallengeStar was written, as 0: no
        // challenge was completed.
        Assert.Equal(0, ObscuredPrefs.GetInt("ChallengeStar", -1));
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void ASavedChallengeThatNoLongerExistsIsReplacedAtStart()
    {
        ToEndlessWith(() =>
        {
            ObscuredPrefs.SetInt("StoryProgression", 3);
            ObscuredPrefs.SetString("CurentChallenge", "[3,2];[99,1];[1,5];");
        });
        // Id 99 matches no challenge, so it is dropped. The two known ones keep their counts and
        // move up, and a new challenge at count 0 fills the last slot.
        Assert.Matches(@"^\[3,2\];\[1,5\];\[\d+,0\];$", SavedChallenges);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void TheChallengeButtonOpensThePanelWithThreeCardsAndTheLevel()
    {
        ToEndlessWith(() => { ActiveChallenges(takeOffs: 2, landings: 7, coins: 40); ObscuredPrefs.SetInt("ChallengeStar", 4); });
        Click("ChallengeButton");
        Wait(0.3f);
        var panel = Find<ChallengeViewPanel>();
        Assert.NotNull(panel);
        var cards = Cards(panel);
        Assert.Equal(new[] { "CHALLENGE_003", "CHALLENGE_000", "CHALLENGE_001" }, cards.Select(c => c.Description.text));
        Assert.Equal(new[] { "2/5", "7/20", "40/100" }, cards.Select(c => c.Counter.text));
        Assert.Equal(new[] { "100", "100", "100" }, cards.Select(c => c.GoldText.text));
        Assert.Equal(0.4f, cards[0].GaugeFill.color.b, 3);
        Assert.Single(cards[0].StarRoot.GetComponentsInChildren<ChallengeStarUI>());
        // 4 stars: level 2 (3 stars for level 1), one of the 3 of level 2 done.
        Assert.Equal("2", panel.ChallengeRoot.LevelText.text);
        var stars = panel.ChallengeRoot.StarRoot.GetComponentsInChildren<ChallengeStarUI>();
        Assert.Equal(3, stars.Length);
        Assert.Equal(1, stars.Count(s => s.Completed.gameObject.activeSelf));
        Assert.Equal("任务", GameObject.Find("PauseTitle (2)").GetComponent<UnityEngine.UI.Text>().text);

        Click("CloseBtn");
        Wait(0.5f);
        Assert.False(panel.gameObject.activeSelf);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void AfterARunACompletedChallengePaysIsReplacedAndALevelUpGivesABox()
    {
        ToEndlessWith(() => { ActiveChallenges(takeOffs: 4); ObscuredPrefs.SetInt("ChallengeStar", 2); });
        var player = Find<Player>();
        // With 4 of 5 take-offs saved, the run's own take-off completes challenge 3. Dying ends
        // the run, so the post-run report opens.
        Assert.True(TapUntil(() => player.IsDead(), 40f));
        int gold = ObscuredPrefs.GetInt("Gold");
        Assert.True(WaitUntil(() => Find<ChallengeViewPanel>() != null, 5f));
        var panel = Find<ChallengeViewPanel>();
        Assert.False(panel.CloseBtn.activeSelf);
        Assert.True(WaitUntil(() => Find<CameraRoot>().PlayerUI.ConsumeUi.Root.activeSelf, 15f)); // the level-up box's pop-up
        Assert.True(WaitUntil(() => panel.NextBtn.activeSelf, 15f));

        // One completed challenge pays 100 gold and takes ChallengeStar from 2 to 3. That finishes
        // level 1 (3 stars), which earns the box, and LevelText reads 2.
        Assert.Equal(gold + 100, ObscuredPrefs.GetInt("Gold"));
        Assert.Equal(3, ObscuredPrefs.GetInt("ChallengeStar"));
        // The paid slot gets a new challenge at count 0 in first place, while the slots of ids 0
        // and 1 stay where they were.
        Assert.Matches(@"^\[\d+,0\];\[0,\d+\];\[1,\d+\];$", SavedChallenges);
        Assert.Equal("2", panel.ChallengeRoot.LevelText.text);
        Assert.Contains(SdkHost.AnalyticsEvents, e => e.Name == "CollectChallenge" && (int)e.Data["ChallengeID"] == 3);

        // The level-up box: after the report, the box asks for a video; without one it closes with nothing.
        Assert.Equal(1, player.RunInformation.HasLootbox());
        Click("NextBtn");
        Assert.True(WaitUntil(() => Find<LootboxPanel>() != null, 2f));
        var loot = Find<LootboxPanel>();
        Wait(0.5f); // the box lands
        Click("bg");
        Assert.Equal(TranslationBase.Instance.GetTranslationFor("LOOTBOX_OPEN"), Find<Popup>().MessageLabel.text);
        int goldBefore = ObscuredPrefs.GetInt("Gold");
        Click("CancelButton");
        Wait(1f);
        // This uses == rather than Assert.Null because a destroyed Unity object equals null only
        // through UnityEngine.Object's overloaded operator.
        Assert.True(loot == null);
        Assert.Equal(goldBefore, ObscuredPrefs.GetInt("Gold"));
        Assert.Contains(SdkHost.AnalyticsEvents, e => e.Name == "OnAd" && (string)e.Data["Source"] == "Level_Lootbox" && !(bool)e.Data["Accepted"]);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void ReloadingACardReplacesItsChallengeAndSetsTheNextRejectADayOn()
    {
        ToEndlessWith(() => ActiveChallenges(takeOffs: 2));
        Click("ChallengeButton");
        Wait(0.3f);
        var panel = Find<ChallengeViewPanel>();
        // All three reload buttons share one name, and the test relies on the press reaching the
        // last card.
        Assert.All(Cards(panel), c => Assert.True(c.Reload.activeSelf));

        Click("Reload"); // the last card's
        Assert.Equal("Do you want to reset Challenge?", Find<Popup>().MessageLabel.text);
        // The popup only asks. Until ValidateButton is pressed, the saved string is untouched.
        Assert.Equal("[3,2];[0,0];[1,0];", SavedChallenges);
        Click("ValidateButton");
        Wait(1f);

        Assert.Matches(@"^\[3,2\];\[0,0\];\[\d+,0\];$", SavedChallenges);
        Assert.DoesNotContain("[1,", SavedChallenges);
        // For "[3,2];[0,0];[17,0];" the split gives "[17,0]" at index 2, trimmed to "17,0", so the
        // id is 17 and the card must read CHALLENGE_017.
        string id = SavedChallenges.Split(';')[2].Trim('[', ']').Split(',')[0];
        Assert.Equal("CHALLENGE_" + int.Parse(id).ToString("D3"), Cards(panel)[2].Description.text);
        // NextReject holds a date string one day ahead. The 0.1 h slack covers the time passed
        // since it was written.
        Assert.InRange((DateTime.Parse(ObscuredPrefs.GetString("NextReject")) - DateTime.Now).TotalHours, 23.9, 24);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void TheDailyButtonCountsDownAndEntersTheDailyModeWithItsBoardAndCalendar()
    {
        var today = DailyChallengeManager.GetUTC7Date();
        ToEndlessWith(() =>
        {
            ObscuredPrefs.SetInt("StoryProgression", 3);
            ObscuredPrefs.SetInt("BestWave", 2);
            ObscuredPrefs.SetFloat("BestRun", 1234f);
            // The day's entry is stored under its date key as key;800;2, and its last field, 2, is
            // the star count the board shows after the switch.
            ObscuredPrefs.SetString(DailyChallengeData.GetDateKey(today), DailyChallengeData.GetDateKey(today) + ";800;2");
        });
        var timer = Find<DailyChallengeUIBtn>().DailyChallengeTimerText.text;
        // This is the time left until the day after today. The timer must start with its hours as
        // two digits, then a colon or space and two more digits.
        var left = today.Date.AddDays(1) - DailyChallengeManager.GetUTC7Date();
        Assert.Matches(@"^\d\d[: ]\d\d$", timer);
        Assert.StartsWith(left.Hours.ToString("D2"), timer);
        var world = Find<CameraRoot>().CurrentWorld;
        var board = world.ProgressionRoot;
        // In Endless mode, BestRun 1234 shows as "1 234  m". After the switch to daily mode, the
        // same text holds a hh:mm:ss value.
        Assert.Equal("1 234  m", board.BestText.text);
        Assert.False(board.StarRoot.activeSelf);

        Click("DailyChallengeButton"); // the clock check answers a frame or two later
        Wait(0.5f);
        Assert.Equal(LevelState.DailyChallenge, LocalSaveData.instance.GameMode);
        Assert.False(Find<SplashCanvas>().GetComponent<CanvasGroup>().interactable);
        var daily = Find<CameraRoot>().DailyChallengePanel;
        Assert.True(daily.GetComponent<CanvasGroup>().interactable);
        Assert.True(world.DailyButton.portalGo.activeSelf);
        Assert.True(board.StarRoot.activeSelf);
        Assert.Equal(2, board.Stars.Count(s => s.gameObject.activeSelf));
        Assert.Matches(@"^\d\d:\d\d:\d\d$", board.BestText.text);

        Click("CalendarButton");
        Wait(0.3f);
        Assert.True(daily.CalendarRoot.gameObject.activeInHierarchy);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void TheDailyLeaderboardsButtonsSwitchAndShowLoading()
    {
        ToEndless();
        // Nothing in the game opens the panel: the test opens it as its missing opener would.
        var panel = Engine.Live<DailyLeaderboardsPanel>(includeInactive: true).Single();
        bool closed = false;
        panel.gameObject.SetActive(true);
        panel.Initialise(Find<Player>(), () => closed = true);
        // The friends tab starts selected, shown by its button being non-interactable. Each click
        // swaps the two buttons.
        Assert.Equal("Loading...", panel.Leaderboard.text);
        Assert.False(panel.FriendsButton.interactable);
        Assert.True(panel.WorldButton.interactable);

        Click("WorldButton");
        Assert.True(panel.FriendsButton.interactable);
        Assert.False(panel.WorldButton.interactable);
        Assert.Equal("Loading...", panel.Leaderboard.text);
        Click("FriendsButton");
        Assert.False(panel.FriendsButton.interactable);

        Click("CloseLeaderboards");
        Assert.False(panel.gameObject.activeSelf);
        Assert.True(closed);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void ThePlayerSignsInAtStartUnlessDisabledAndOnlyASignedInPlayerReports()
    {
        Boot();
        Wait(0.1f);
        Assert.True(SocialManager.Instance.IsAuthenticated);

        PlayerPrefs.SetInt("SocialEnable", 1);
        // The pref is written out before the second Boot, which resets the game's statics and
        // starts the app again on the same save folder.
        PlayerPrefs.Save();
        Boot();
        Wait(0.1f);
        var social = SocialManager.Instance;
        // With SocialEnable at 1, boot does not sign in, and the reports and leaderboard screen
        // below are dropped while signed out.
        Assert.False(social.IsAuthenticated);
        social.ReportAchievement("ACHIEVEMENT_ID_WAVE_1", 100);
        social.ReportLeaderboard("DAILY_SCORE", 800);
        social.ShowLeaderboard();
        Assert.Empty(SdkHost.Achievements);
        Assert.Empty(SdkHost.Scores);
        Assert.Empty(SdkHost.SocialScreens);

        social.ShowAchievements(); // signs in first
        Assert.True(social.IsAuthenticated);
        // Here ShowAchievements only signs in and opens no screen. After that, each report and
        // screen request is recorded.
        Assert.Empty(SdkHost.SocialScreens);
        social.ReportAchievement("ACHIEVEMENT_ID_WAVE_1", 100);
        social.ReportLeaderboard("DAILY_SCORE", 800);
        social.ShowLeaderboard();
        social.ShowAchievements();
        Assert.Equal(100.0, SdkHost.Achievements["ACHIEVEMENT_ID_WAVE_1"]);
        Assert.Equal(new ReportedScore("DAILY_SCORE", 800), Assert.Single(SdkHost.Scores));
        Assert.Equal(new[] { "leaderboard", "achievements" }, SdkHost.SocialScreens);
        Assert.Empty(Engine.Exceptions);
    }
}
