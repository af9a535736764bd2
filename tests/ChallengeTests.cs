using System;
using System.Linq;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using UnityStandIn;
using Xunit;
using Xunit.Abstractions;

/// <summary>C1-C4 challenges, C5 daily challenge entry, C6 daily leaderboards, C7 sign-in and achievements.</summary>
public class ChallengeTests : GameTest
{
    readonly ITestOutputHelper m_out;
    public ChallengeTests(ITestOutputHelper o) { m_out = o; }

    /// <summary>From a fresh start to the Endless start menu with these saved values.</summary>
    void ToEndlessWith(Action save)
    {
        Boot();
        save();
        PlayerPrefs.Save();
        ToEndless();
    }

    /// <summary>Challenges 3 (take off 5 times), 0 (land 20 times), 1 (collect 100 coins), with these counts.</summary>
    static void ActiveChallenges(int takeOffs, int landings = 0, int coins = 0)
    {
        ObscuredPrefs.SetInt("StoryProgression", 3);
        ObscuredPrefs.SetString("CurentChallenge", $"[3,{takeOffs}];[0,{landings}];[1,{coins}];");
    }

    static string SavedChallenges => ObscuredPrefs.GetString("CurentChallenge");

    /// <summary>The player taps now and then until the condition holds.</summary>
    bool TapUntil(Func<bool> condition, float maxSeconds)
    {
        for (float t = 0; t < maxSeconds; t += 1f)
        {
            if (condition())
                return true;
            Tap();
            Wait(0.9f);
        }
        return condition();
    }

    static ChallengeCard[] Cards(ChallengeViewPanel panel) => panel.ChallengeRoot.GetComponentsInChildren<ChallengeCard>();

    [Fact]
    public void TakeOffsAndLandingsCountTowardsTheActiveChallenges()
    {
        ToEndlessWith(() => ActiveChallenges(0));
        Assert.True(TapUntil(() => SavedChallenges.Contains("[0,1]"), 20f));
        Assert.Equal("[3,1];[0,1];[1,0];", SavedChallenges);
        Assert.Equal(0, ObscuredPrefs.GetInt("ChallengeStar", -1));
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
        Assert.Equal(1, cards[0].StarRoot.GetComponentsInChildren<ChallengeStarUI>().Length);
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
        Assert.True(TapUntil(() => player.IsDead(), 40f));
        int gold = ObscuredPrefs.GetInt("Gold");
        Assert.True(WaitUntil(() => Find<ChallengeViewPanel>() != null, 5f));
        var panel = Find<ChallengeViewPanel>();
        Assert.False(panel.CloseBtn.activeSelf);
        Assert.True(WaitUntil(() => panel.NextBtn.activeSelf, 15f));

        Assert.Equal(gold + 100, ObscuredPrefs.GetInt("Gold"));
        Assert.Equal(3, ObscuredPrefs.GetInt("ChallengeStar"));
        Assert.Matches(@"^\[\d+,0\];\[0,\d+\];\[1,\d+\];$", SavedChallenges);
        Assert.DoesNotContain("[3,", SavedChallenges);
        Assert.Equal("2", panel.ChallengeRoot.LevelText.text);
        Assert.NotEqual("CHALLENGE_003", Cards(panel)[0].Description.text);
        Assert.Contains(SdkHost.AnalyticsEvents, e => e.Name == "CollectChallenge" && (int)e.Data["ChallengeID"] == 3);

        // The level-up box: after the report, the box asks for a video; without one it closes with nothing.
        Click("NextBtn");
        Assert.True(WaitUntil(() => Find<LootboxPanel>() != null, 2f));
        var loot = Find<LootboxPanel>();
        loot.SetClicable();
        Click("bg");
        Assert.Equal(TranslationBase.Instance.GetTranslationFor("LOOTBOX_OPEN"), Find<Popup>().MessageLabel.text);
        int goldBefore = ObscuredPrefs.GetInt("Gold");
        Click("CancelButton");
        loot.OnClose();
        Wait(0.6f);
        Assert.True(loot == null);
        Assert.Equal(goldBefore, ObscuredPrefs.GetInt("Gold"));
        Assert.Contains(SdkHost.AnalyticsEvents, e => e.Name == "OnAd" && (string)e.Data["Source"] == "Level_Lootbox" && !(bool)e.Data["Accepted"]);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void Explore()
    {
        ToEndlessWith(() => { ObscuredPrefs.SetInt("BestWave", 2); ObscuredPrefs.SetFloat("BestRun", 1234f); ObscuredPrefs.SetInt("StoryProgression", 3); });
        var btn = Find<DailyChallengeUIBtn>();
        var world = Find<CameraRoot>().CurrentWorld;
        m_out.WriteLine("timer " + btn.DailyChallengeTimerText.text + " root " + btn.Root.activeSelf + " best " + world.ProgressionRoot.BestText.text + " starroot " + world.ProgressionRoot.StarRoot.activeSelf + " prog " + world.ProgressionRoot.ProgressionRoot.activeSelf);
        Click("DailyChallengeButton");
        Wait(0.5f);
        var daily = Find<CameraRoot>().DailyChallengePanel;
        m_out.WriteLine("mode " + LocalSaveData.instance.GameMode + " splash " + Find<SplashCanvas>()?.GetComponent<CanvasGroup>().interactable + " daily " + daily.GetComponent<CanvasGroup>().interactable + " portal " + world.DailyButton.portalGo.activeSelf);
        m_out.WriteLine(" best " + world.ProgressionRoot.BestText.text + " starroot " + world.ProgressionRoot.StarRoot.activeSelf + " stars " + world.ProgressionRoot.Stars.Count(x => x.gameObject.activeSelf));
        Click("CalendarButton");
        Wait(0.5f);
        m_out.WriteLine("calendar " + daily.CalendarRoot.gameObject.activeInHierarchy);
        foreach (var e in Engine.Exceptions) m_out.WriteLine(e.ToString());
    }
}
