using System;
using System.Collections.Generic;
using System.Linq;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using UnityStandIn;
using Xunit;

/// <summary>The daily box, opening a lootbox, bonus counters.</summary>
public class LootboxTests : GameTest
{
    static readonly string[] Counters = { "Gold", "Shield", "FuelBonus", "Cash", "Drink", "Revive" };

    /// <summary>From a fresh start to the Endless start menu with these saved values.</summary>
    void ToEndlessWith(params (string key, int value)[] save) => ToEndless(() =>
    {
        foreach (var (key, value) in save)
            ObscuredPrefs.SetInt(key, value);
    });

    static Dictionary<string, int> Saved() => Counters.ToDictionary(k => k, k => ObscuredPrefs.GetInt(k, 0));

    static string Tr(string key) => TranslationBase.Instance.GetTranslationFor(key);

    /// <summary>
    /// The box lands (its opening animation), then the player taps it. Random is seeded first where
    /// a test needs a given draw, so that it does not depend on how the level was built.
    /// </summary>
    void TapBox(int seed = -1)
    {
        Wait(0.5f);
        if (seed >= 0)
            UnityEngine.Random.InitState(seed);
        Click("bg");
    }

    /// <summary>The reveal animation ends and the cards turn: the revealed ones, by type and shown value.</summary>
    List<(string type, string value, LootboxCard card)> RevealCards(LootboxPanel panel)
    {
        Wait(2.5f);
        return panel.GetComponentsInChildren<LootboxCard>()
            .Where(c => c.Front.alpha == 1f)
            .Select(c => (c.Title.text.Substring("LOOTBOX_".Length), c.Desc.text, c))
            .ToList();
    }

    /// <summary>The tap that closes an opened box, and its close animation.</summary>
    void CloseBox()
    {
        Click("bg");
        Wait(1f);
    }

    /// <summary>What the revealed cards add to the saved counters, skins and eyes.</summary>
    static void AssertCollected(Dictionary<string, int> before, IEnumerable<(string type, string value, LootboxCard card)> cards)
    {
        var expected = new Dictionary<string, int>(before);
        var key = new Dictionary<string, string>
        {
            { "GOLD", "Gold" }, { "SHIELD", "Shield" }, { "FUEL", "FuelBonus" }, { "CASH_MACHINE", "Cash" }, { "DRINK", "Drink" }, { "REVIVE", "Revive" },
        };
        foreach (var (type, value, _) in cards)
        {
            if (key.ContainsKey(type))
                expected[key[type]] += int.Parse(value);
            else if (type == "SKIN")
                Assert.True(ObscuredPrefs.GetBool("LootSkin001"));
            else
                Assert.Equal("EYE", type);
        }
        if (cards.Any(c => c.type == "EYE"))
            Assert.True(ObscuredPrefs.GetBool("Eyes_001") || ObscuredPrefs.GetBool("Eyes_002"));
        Assert.Equal(expected, Saved());
    }

    [Fact]
    public void TheDailyBoxOpensWhenDueAndTheNextIsDueHalfAnHourLater()
    {
        ToEndlessWith(("StoryProgression", 1));
        var box = Find<LootboxDailyRoot>();
        Assert.Equal(string.Empty, box.Chrono.text);
        Assert.False(box.Cartouche.activeSelf);
        Assert.True(box.Animation.enabled);

        Click("Visual");
        var panel = Find<LootboxPanel>();
        Assert.NotNull(panel);
        Click("bg"); // before the box has landed
        Assert.Null(Find<Popup>());
        Wait(0.5f);
        Assert.False(box.StartPanel.activeSelf);
        Assert.False(ObscuredPrefs.HasKey("lootDaily"));

        // No video: the daily box still gives its one box, and the next one is due in half an hour.
        TapBox();
        Click("CancelButton");
        var next = DateTime.Parse(ObscuredPrefs.GetString("lootDaily"));
        Assert.InRange((next - DateTime.Now).TotalMinutes, 29, 30);
        var before = Saved();
        var cards = RevealCards(panel);
        Assert.Equal(4, cards.Count);
        AssertCollected(before, cards);
        CloseBox();

        Assert.True(panel == null);
        Assert.True(box.StartPanel.activeSelf);
        // The first card is always a bonus item: the counts shown follow it.
        Assert.Equal(new[] { "Cash", "Drink", "Revive", "Shield", "FuelBonus" }.Select(k => Saved()[k].ToString()),
            Find<LootGiftPanel>().GetComponentsInChildren<GetLootCount>().Select(c => c.CountLabel.text));
        Assert.Matches("^29:[0-5][0-9]$", box.Chrono.text);
        Assert.True(box.Cartouche.activeSelf);
        Assert.False(box.Animation.enabled);

        // Before it is due, a click finds nothing.
        Click("Visual");
        Wait(0.5f);
        Assert.Null(Find<LootboxPanel>());
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void AWatchedVideoOpensThreeDailyBoxesOfFourCards()
    {
        ToEndlessWith(("StoryProgression", 1));
        var before = Saved();
        Click("Visual");
        var panel = Find<LootboxPanel>();
        TapBox(seed: 12); // draws a skin, an eye, then an owned one replaced
        var popup = Find<Popup>();
        Assert.Equal(Tr("LOOTBOX_OPENFREE"), popup.MessageLabel.text);
        Assert.NotEqual("LOOTBOX_OPENFREE", popup.MessageLabel.text);
        Assert.True(popup.ValidateAddButton.activeSelf);
        Assert.False(popup.ValidateButton.activeSelf);
        Click("ValidateAddButton");
        Assert.Contains(SdkHost.Ads, a => a.PlacementId == "rewardedVideo" && a.Result == "Finished");

        var all = new List<(string type, string value, LootboxCard card)>();
        for (int i = 0; i < 3; i++)
        {
            if (i > 0)
                TapBox(); // the next box opens at once
            var cards = RevealCards(panel);
            Assert.Equal(4, cards.Count);
            var locked = panel.GetComponentsInChildren<LootboxCard>().Except(cards.Select(c => c.card)).ToList();
            Assert.Equal(2, locked.Count);
            Assert.All(locked, c => Assert.True(c.Lock.activeSelf));
            var drawn = panel.GetComponentsInChildren<LootboxCard>().Select(c => c.Title.text)
                .Where(t => t != "LOOTBOX_GOLD" && t != "LOOTBOX_REVIVE").ToList();
            Assert.Equal(drawn.Distinct().Count(), drawn.Count);
            all.AddRange(cards);
            CloseBox();
        }
        Assert.True(panel == null);
        Assert.Contains(all, c => c.type == "SKIN" && c.value == Tr("SKIN001"));
        Assert.Contains(all, c => c.type == "EYE" && c.value == string.Empty);
        Assert.Contains(all, c => c.type == "REVIVE");
        AssertCollected(before, all);
        Assert.Contains(SdkHost.AnalyticsEvents, e => e.Name == "OnAd" && (string)e.Data["Source"] == "Daily_Lootbox" && (bool)e.Data["Accepted"]);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void WithoutAdsAndWithTheTurboBoxSixCardsOpenAndOwnedOrFullItemsAreReplaced()
    {
        ToEndlessWith(("StoryProgression", 1), ("Ads", 1), ("turboLoot", 1),
            ("Shield", 4), ("FuelBonus", 4), ("Cash", 4), ("Drink", 4),
            ("LootSkin001", 1), ("Eyes_001", 1), ("Eyes_002", 1));
        var before = Saved();
        Click("Visual");
        var panel = Find<LootboxPanel>();
        TapBox(seed: 8); // draws owned eyes or skin twice
        var popup = Find<Popup>();
        Assert.Equal(Tr("LOOTBOX_OPENFREE_NOPUB"), popup.MessageLabel.text);
        Assert.False(popup.ValidateAddButton.activeSelf);
        Click("ValidateButton");
        Assert.DoesNotContain(SdkHost.Ads, a => a.Kind == "video");

        var cards = RevealCards(panel);
        Assert.Equal(6, cards.Count);
        Assert.All(cards, c => Assert.Contains(c.type, new[] { "GOLD", "REVIVE" }));
        Assert.Equal(2, cards.Count(c => c.type == "REVIVE"));
        Assert.All(cards.Where(c => c.type == "GOLD"), c => Assert.Contains(c.value, new[] { "50", "250" }));
        AssertCollected(before, cards);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void ARepeatedTapOnThePopupOpensTheBoxOnceAndCountsOneOpening()
    {
        ToEndless(() =>
        {
            ObscuredPrefs.SetInt("StoryProgression", 3);
            ObscuredPrefs.SetString("CurentChallenge", "[10,0];[0,0];[1,0];"); // 10: open 3 lootboxes
        });
        Click("Visual");
        var panel = Find<LootboxPanel>();
        TapBox();
        Click("CancelButton");
        Click("CancelButton"); // the same tap again while the popup closes
        Assert.Equal(4, RevealCards(panel).Count);
        Assert.Equal("[10,1];[0,0];[1,0];", ObscuredPrefs.GetString("CurentChallenge"));
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void TheStartMenuShowsTheBonusCounts()
    {
        ToEndlessWith(("StoryProgression", 1), ("Cash", 2), ("Drink", 3), ("Revive", 4), ("Shield", 5), ("FuelBonus", 6));
        var counts = Find<LootGiftPanel>().GetComponentsInChildren<GetLootCount>().ToDictionary(c => c.UpgradeType, c => c.CountLabel.text);
        Assert.Equal("2", counts[UpgradeButtonType.BONUS_CASH]);
        Assert.Equal("3", counts[UpgradeButtonType.BONUS_DRINK]);
        Assert.Equal("4", counts[UpgradeButtonType.BONUS_REVIVE]);
        Assert.Equal("5", counts[UpgradeButtonType.BONUS_SHIELD]);
        Assert.Equal("6", counts[UpgradeButtonType.BONUS_FUEL]);
    }
}
