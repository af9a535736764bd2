/*
 * Drives the booted game through the test host to check what it keeps in ObscuredPrefs and
 * PlayerPrefs. It covers the statistics read from saved keys and written back, the single-line
 * save string printed on each SaveManager write, and the merge rules applied to an incoming save
 * string. It also covers a save carried between two data folders through a cloud directory named
 * by an environment variable, the options panel's pause and language flags, deleting the save, the
 * music channel and the per-language encyclopedia pages. Most tests seed keys after Boot and
 * before ToEndless, act through clicks, taps and waits on the simulated clock, and end by
 * asserting that the engine recorded no exceptions.
 */
using System;
using System.IO;
using System.Linq;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityStandIn;
using Xunit;

/// <summary>Statistics, the cloud save string and its way through the platform's cloud, options, deleting the save, language, music, the encyclopedia.</summary>
public class SaveOptionsTests : GameTest
{
    /// <summary>
    /// Event paths of the start-menu music and the run music; the music test compares the set of
    /// playing events against them.
    /// </summary>
    const string SplashMusic = "event:/MUSIC/MUS_SplashScreen_01", RunMusic = "event:/MUSIC/MUS_Cosmobot_01";

    /// <summary>
    /// Writes each key/value pair through ObscuredPrefs in the given order; tests call it between
    /// Boot and ToEndless so the values are in place before the level loads.
    /// </summary>
    void SaveInts(params (string key, int value)[] values)
    {
        foreach (var (key, value) in values)
            ObscuredPrefs.SetInt(key, value);
    }

    /// <summary>
    /// Finds the language button for a code among the option panel's flags, searching inactive
    /// children too because FlagRoot is hidden; Single throws unless exactly one flag has that
    /// code.
    /// </summary>
    ChangeLangBtn Flag(string lang) =>
        Find<CameraRoot>().OptionUI.FlagRoot.GetComponentsInChildren<ChangeLangBtn>(true).Single(f => f.Lang == lang);

    /// <summary>
    /// Fails the test unless the loading screen stops blocking raycasts within three seconds of
    /// simulated time.
    /// </summary>
    void WaitForTheLoadingScreen() => Assert.True(WaitUntil(() => !LoadingScene.instance.Group.blocksRaycasts, 3f));

    [Fact]
    public void TheStatisticsComeFromTheSaveAndGoBackToIt()
    {
        Boot();
        // StartJump is seeded at 2 while BestWave is only 1, which the capped STARTJUMP check
        // below relies on.
        SaveInts(("Gold", 300), ("Shield", 2), ("FuelBonus", 1), ("Cash", 1), ("Revive", 1), ("TankerLevel", 2),
            ("BottleLevel", 1), ("ReactorLevel", 1), ("StartJump", 2), ("BestWave", 1), ("StoryProgression", 1));
        ToEndless();
        var player = Find<Player>();
        PlayerStatistique stats = player.Charac;
        SplashCanvas menu = Find<CameraRoot>().SplashCanvas;
        // The gold label carries a trailing space, so the expected text includes it.
        Assert.Equal("300 ", menu.GoldView.CoinLabel.text);
        // The five counters are read in the gift panel's child order, so reordering those children
        // changes this sequence; Drink was not seeded, which accounts for the single zero.
        Assert.Equal(new[] { "1", "0", "1", "2", "1" }, menu.GiftPanel.GetComponentsInChildren<GetLootCount>().Select(c => c.CountLabel.text));
        Assert.Equal(40f, player.Tanker.MaxFuelCharge);   // tanker level 2, plus a fuel drink
        Assert.Equal(4f, player.Bottle.MaxFillAmount);
        Assert.Equal(2, player.Reactor.MaxReactorCharge);
        Assert.Equal(1, stats.GetLockedUpgradeLevel(UpgradeButtonType.STARTJUMP));      // capped at the best wave
        Assert.Equal(0, stats.GetLockedUpgradeLevel(UpgradeButtonType.MAGNETOR));       // not found yet
        // Unlike STARTJUMP, the reactor's locked level is not held down to BestWave 1 here.
        Assert.Equal(3, stats.GetLockedUpgradeLevel(UpgradeButtonType.REACTOR));

        stats.AddShield(-5);
        stats.AddGold(-50);
        stats.SetLevel(UpgradeButtonType.BOTTLE, 2);
        // Each change is written straight to the save: Shield 2 minus 5 floors at 0 rather than
        // going negative, Gold 300 minus 50 is 250, BottleLevel becomes 2 and TankerLevel stays at
        // its seeded 2.
        Assert.Equal((0, 250, 2, 2), (ObscuredPrefs.GetInt("Shield"), ObscuredPrefs.GetInt("Gold"), ObscuredPrefs.GetInt("BottleLevel"), ObscuredPrefs.GetInt("TankerLevel")));
        // Bottle capacity follows the new level: it was 4 at bottle level 1 and is 5 at level 2.
        Assert.Equal(5f, stats.GetBottleCapacity());

        // After the daily-challenge reset, gains no longer reach the save: Gold stays 250 despite
        // the +1000, and Revive stays at the seeded 1.
        stats.ResetForDailyChallenge();
        stats.AddGold(1000);
        stats.Addrevive(1);
        Assert.Equal((250, 1), (ObscuredPrefs.GetInt("Gold"), ObscuredPrefs.GetInt("Revive")));
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void EverySaveBuildsTheCloudStringAndAMergeKeepsTheBestOfBoth()
    {
        // A fixed local time, stored as its DateTime.ToString text; the merges below compare it
        // against the same time a day earlier and a day later.
        var daily = new DateTime(2024, 5, 1, 10, 0, 0);
        Boot();
        // Seeded after Boot so that the printed save string contains these DATE, FLOAT and BOOL
        // entries.
        ObscuredPrefs.SetString("lootDaily", daily.ToString());
        ObscuredPrefs.SetFloat("BestRun", 12.5f);
        ObscuredPrefs.SetBool("LootSkin001", true);
        ObscuredPrefs.SetBool(Purchaser.s_skinAstrobot, true);
        ToEndless();
        // Captured before the merge to show that the merge leaves the current challenge string as
        // it is.
        string challenges = ObscuredPrefs.GetString("CurentChallenge");

        // SetInt prints the whole save string to the log. The one line starting with INT[ is
        // taken, and a trailing carriage return is stripped so the EndsWith comparison holds.
        string save = Printed(() => SaveManager.SetInt("Gold", 120)).Split('\n').Single(l => l.StartsWith("INT[")).TrimEnd('\r');
        Assert.Equal(120, ObscuredPrefs.GetInt("Gold"));
        // Entries are written as [key:value] in a fixed order, so adding or moving a saved key
        // changes this expected prefix.
        Assert.StartsWith("INT[Shield:0][FuelBonus:0][Cash:0][Drink:0][Revive:0][Gold:120][Punch:0][ReactorLevel:0]", save);
        // Sections are separated by '|': two INT blocks, an empty STRING section, then DATE, FLOAT
        // and BOOL.
        Assert.EndsWith("[ESQUIVATOR:0]|INT[BotCount:1][StoryProgression:0][ChallengeStar:0][BestWave:0]|STRING|DATE[lootDaily:" + daily
                        + "]|FLOAT[BestRun:12.5]|BOOL[:False][LootSkin001:True][DailySkin004:False][Eyes_000:False][Eyes_001:False][Eyes_002:False][Eyes_003:False]", save);

        // The incoming save has lower Gold (50), higher Shield (3), a different challenge string,
        // an earlier lootDaily, a higher BestRun and two booleans, one of them false.
        SaveManager.MergeSave("INT[Gold:50][Shield:3]|STRING[CurentChallenge:[1,2];[3,4]]|DATE[lootDaily:" + daily.AddDays(-1)
                              + "]|FLOAT[BestRun:20.5]|BOOL[LootSkin001:False][Eyes_001:True]");
        // Numbers merge by keeping the larger value: Gold keeps the local 120 over 50, Shield
        // takes 3 over 0, and BestRun takes 20.5 over 12.5.
        Assert.Equal((120, 3, 20.5f), (ObscuredPrefs.GetInt("Gold"), ObscuredPrefs.GetInt("Shield"), ObscuredPrefs.GetFloat("BestRun")));
        // Booleans merge like an OR: the incoming false does not clear LootSkin001, and the
        // incoming true sets Eyes_001.
        Assert.True(ObscuredPrefs.GetBool("LootSkin001") && ObscuredPrefs.GetBool("Eyes_001"));
        // The challenge string is not taken from the incoming save.
        Assert.Equal(challenges, ObscuredPrefs.GetString("CurentChallenge"));
        // An incoming date earlier than the local one is ignored.
        Assert.Equal(daily.ToString(), ObscuredPrefs.GetString("lootDaily"));
        // A later incoming date replaces the local one, so the merge keeps the latest date.
        SaveManager.MergeSave("DATE[lootDaily:" + daily.AddDays(1) + "]");
        Assert.Equal(daily.AddDays(1).ToString(), ObscuredPrefs.GetString("lootDaily"));
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void ASaveFromAnotherDeviceMergesAfterSignIn()
    {
        // A second data folder under DataPath, booted later as if it were another device.
        string otherDevice = Path.Combine(DataPath, "other-device");
        Directory.CreateDirectory(otherDevice);
        // Both boots share this cloud directory; the variable is cleared in finally so that later
        // tests don't see it.
        Environment.SetEnvironmentVariable("GAME_CLOUD_DIR", Path.Combine(DataPath, "cloud"));
        try
        {
            // The first device writes through SaveManager, so these three values reach the cloud
            // save.
            ToEndless();
            SaveManager.SetInt("Gold", 500);
            SaveManager.SetInt("BestWave", 4);
            SaveManager.SetBool("Eyes_001", true);

            // Boots the second device with its own folder and sets a local Gold of 900 before
            // sign-in triggers the merge.
            Boot(otherDevice);
            ObscuredPrefs.SetInt("Gold", 900);
            Wait(0.1f);
            // Sign-in happens within 0.1 s, but the merged values may arrive later, hence the
            // WaitUntil on BestWave.
            Assert.True(Social.localUser.authenticated);
            Assert.True(WaitUntil(() => ObscuredPrefs.GetInt("BestWave") == 4, 1f));
            Assert.True(ObscuredPrefs.GetBool("Eyes_001"));
            // The local 900 beats the cloud's 500, consistent with the keep-the-larger rule for
            // numbers.
            Assert.Equal(900, ObscuredPrefs.GetInt("Gold"));
        }
        finally
        {
            Environment.SetEnvironmentVariable("GAME_CLOUD_DIR", null);
        }
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void TheOptionsStopTimeShowTheVersionAndTheChosenLanguage()
    {
        ToEndless();
        OptionUICanvas options = Find<CameraRoot>().OptionUI;
        Assert.Equal("1.0.0", options.VersionLabel.text);
        // GameObject.Find only returns active objects, so Null means each of these is absent or
        // inactive in this build.
        Assert.All(new[] { "ClearSave", "Achievement", "InputField" }, name => Assert.Null(GameObject.Find(name)));
        // The flags start hidden, yet the English checkmark is already on, so the checkmarks
        // follow the language in use rather than FlagRoot's visibility.
        Assert.False(options.FlagRoot.activeSelf);
        Assert.True(Flag("EN").CheckMark.activeSelf);
        Assert.False(Flag("FR").CheckMark.activeSelf);

        Click("OptionButton");
        // Opening the options stops time at once.
        Assert.Equal(0f, Time.timeScale);
        Wait(0.3f);
        // The panel reaches full scale after 0.3 s even though timeScale is 0, so its scale
        // animation does not depend on scaled time.
        Assert.Equal(Vector3.one, options.Panel.transform.localScale);
        Tap(); // on the fader behind the panel: the run does not start
        Assert.False(Find<CameraRoot>().IsGameStarted());
        // Closing does not restore time at once: timeScale is still 0 after 0.2 s and back to 1
        // after 0.4 s, and the fader has been turned off by then.
        Click("OptionCloseButton");
        Wait(0.2f);
        Assert.Equal(0f, Time.timeScale);
        Wait(0.2f);
        Assert.Equal(1f, Time.timeScale);
        Assert.False(options.Fader.gameObject.activeSelf);

        options.LevelDebugField.gameObject.SetActive(true);   // the debug build's field
        // Setting the field's text alone sets the level controller's target world; no confirmation
        // step is needed.
        options.LevelDebugField.text = "3";
        Assert.Equal(3, Find<LevelControler>().GoToSpecificWorld);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void TheSaveIsDeletedAfterTwoCracksAndAConfirmation()
    {
        Boot();
        // Seeded before the level loads so the test can show the save survives a cancel and is
        // removed on confirmation.
        SaveInts(("Gold", 500));
        ToEndless();
        Click("OptionButton");
        var button = Find<OptionDeleteSaveButton>();
        // The first press cracks the glass, showing both the intact and the broken glass objects.
        Click("OptionDeleteSaveButton");
        Assert.True(button.Vitre.activeSelf && button.BrokenVitre.activeSelf);
        // The second press hides both glass objects.
        Click("OptionDeleteSaveButton");
        Assert.False(button.Vitre.activeSelf || button.BrokenVitre.activeSelf);
        // Each crack played a Glass_Break sound; the second-to-last underscore-separated part of
        // each path names the stage, Once and then Twice.
        Assert.Equal(new[] { "Once", "Twice" }, SdkHost.Sounds.Select(s => s.Path).Where(p => p != null && p.Contains("Glass_Break")).Select(p => p.Split('_')[^2]));
        // Two cracks alone open nothing; only the third press brings up the confirmation popup.
        Assert.Null(Find<Popup>());

        Click("OptionDeleteSaveButton");
        var popup = Find<Popup>();
        Assert.Equal("Delete your save? Every upgrade, coin and skin will be lost.", popup.MessageLabel.text);
        // Cancel closes the popup after its 0.2 s, and the gold is still 500.
        Click("CancelButton");
        Wait(0.2f);
        Assert.False(popup.gameObject.activeSelf);
        Assert.Equal(500, ObscuredPrefs.GetInt("Gold"));

        // The third press and the validation run inside Printed so that the log written during
        // deletion can be inspected.
        string printed = Printed(() =>
        {
            Click("OptionDeleteSaveButton");
            Click("ValidateButton");
        });
        // Deletion removes the saved keys, including the gold and the bot count.
        Assert.False(ObscuredPrefs.HasKey("Gold") || ObscuredPrefs.HasKey("BotCount"));
        // The deletion also attempts to restore purchases, as the log shows.
        Assert.Contains("Try Restore Pruchase", printed);
        // With the bot count gone, the game moves to the tutorial scene, and time runs at 1 again.
        Assert.True(WaitUntil(() => SceneManager.GetActiveScene().name == "Tuto", 3f));
        Assert.Equal(1f, Time.timeScale);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void ALanguageIsSavedAndTheLevelReloadsInIt()
    {
        ToEndless();
        var level = Find<LevelControler>();
        Flag("FR").OnClic();   // the flag's button (the flags are hidden in this version)
        // The choice is written to PlayerPrefs at once, before the level reloads.
        Assert.Equal("FR", PlayerPrefs.GetString("Language", ""));
        Wait(0.2f);
        // The loading screen shows a language-change title and one of three French tips.
        Assert.Equal("--Changement de langue--", LoadingScene.instance.Label.text);
        Assert.Contains(LoadingScene.instance.Desc.text, new[] { "Touche pour sauter d'une planete a l'autre.",
            "Les barils remplissent ton reservoir.", "Ramasse des pieces pour acheter des ameliorations." });
        // The old LevelControler is destroyed and a new one appears; Unity's overloaded == makes a
        // destroyed object compare equal to null.
        Assert.True(WaitUntil(() => level == null && Find<LevelControler>() != null, 3f));
        // The reload leaves Endless as the first scene.
        Assert.Equal("Endless", SceneManager.GetSceneAt(0).name);
        Assert.Equal("FR", TranslationBase.Instance.current.Langage);

        WaitForTheLoadingScreen();
        level = Find<LevelControler>();
        // Choosing the language already in use does not reload: the same controller is still there
        // 2 s later.
        Flag("FR").OnClic();
        Wait(2f);
        Assert.Same(level, Find<LevelControler>());

        // ChangeText is a prototype helper that no scene holds: a text of its own, its button's call
        var text = new GameObject("Greeting", typeof(RectTransform)).AddComponent<TranslatedText>();
        // LocalisedText is assigned before ChangeTextParams runs, because the call writes into
        // that text.
        text.gameObject.AddComponent<ChangeText>().LocalisedText = text;
        text.GetComponent<ChangeText>().ChangeTextParams();
        Wait(0.1f);
        // Either of two greetings is accepted, so the test doesn't depend on which name is picked.
        Assert.Contains(text.text, new[] { "Salut Bill !", "Salut Endive !" });

        PlayerPrefs.SetString("Language", "fr");   // not one of the codes: the device's language counts
        // Only the exact language codes are used; lower-case fr falls back to the device language,
        // which is English in this host.
        Assert.Equal("en", TranslationBase.LanguageCode());
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void OneMusicPlaysAtATimeAndFollowsTheWave()
    {
        Boot();
        // Sound is turned off before the level loads, which mutes the host, yet music events are
        // still tracked as playing.
        PlayerPrefs.SetInt("sound.enabled", 0);
        ToEndless();
        Assert.True(SdkHost.SoundMuted);
        // Local helper listing the playing event paths under the MUSIC folder.
        string[] Music() => SdkHost.PlayingSounds.Where(p => p.StartsWith("event:/MUSIC/")).ToArray();
        Assert.Equal(new[] { SplashMusic }, Music());
        // Asking for the music that is already playing creates no new sound instance, so the
        // Create count is unchanged.
        int created = SdkHost.Sounds.Count(s => s.Action == "Create");
        AudioControler.instance.PlayMusic(SplashMusic);
        Assert.Equal(created, SdkHost.Sounds.Count(s => s.Action == "Create"));

        Wait(1.5f);   // the loading screen fades, the bot comes out on the pad
        // The tap on the pad area starts the run.
        Tap(new Vector2(540, 1000));
        Wait(3f);
        // Only the run music is playing, so starting it replaced the splash music.
        Assert.Equal(new[] { RunMusic }, Music());
        // The run music has its Music_lvl parameter set to 1.
        Assert.Contains(SdkHost.Sounds, s => s.Path == RunMusic && s.Parameter == "Music_lvl" && s.Value == 1f);
        // StopMusic leaves no music event playing.
        AudioControler.instance.StopMusic();
        Assert.Empty(Music());
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void TheEncyclopediaKeepsItsPagesInStepAcrossLanguages()
    {
        Boot();
        TranslationBase translation = TranslationBase.Instance;
        // Adds an Italian encyclopedia so that three languages exist, and each of them gets a Menu
        // page.
        translation.AddEncyclopedia("IT");
        string[] languages = { "EN", "FR", "IT" };
        foreach (string lang in languages)
            translation.GetEncyclopedia(lang, true).TryAddPage("Menu");
        Encyclopedia english = translation.GetEncyclopedia("EN", true);
        // TryAddPage on an existing name returns that page rather than adding a second one.
        EncyclopediaPages menu = english.TryAddPage("Menu");
        Assert.Same(menu, english.GetPage("Menu"));
        Assert.Single(english.Pages, p => p.PageName == "Menu");

        // The definition is added to the English page only; lookups by key, by text and through
        // the translation all find it, and a key never added gives null.
        menu.Add(new Definition("PLAY", "Play", "", ""));
        Assert.Equal("Play", menu.GetDefinitionFromKey("PLAY").Trad);
        Assert.Null(menu.GetDefinitionFromKey("QUIT"));
        Assert.Equal("PLAY", english.GetKeyFromText("Play"));
        Assert.Equal("Play", translation.GetTranslationFor("PLAY"));

        // Renaming a page renames it in every language's encyclopedia, which keeps the pages in
        // step.
        translation.RenamePage("Menu", "Title");
        Assert.All(languages, lang => Assert.Null(translation.GetEncyclopedia(lang, true).GetPage("Menu")));
        Assert.All(languages, lang => Assert.NotNull(translation.GetEncyclopedia(lang, true).GetPage("Title")));

        // CheckValidity leaves three valid encyclopedias at three.
        translation.CheckValidity();
        Assert.Equal(3, translation.Encyclopedias.Count);
        translation.Encyclopedias.Clear();
        // After clearing, CheckValidity rebuilds one encyclopedia per language in LangageUsed, in
        // that order, each with no pages.
        translation.CheckValidity();
        Assert.Equal(translation.LangageUsed, translation.Encyclopedias.Select(e => e.Langage));
        Assert.All(translation.Encyclopedias, e => Assert.Empty(e.Pages));
    }
}
