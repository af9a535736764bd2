using System.Linq;
using System.Reflection;
using CodeStage.AntiCheat.ObscuredTypes;
using Host.Assets;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityStandIn;
using Xunit;

/// <summary>
/// The run, second part: what the bot meets on the way. Runs start on the pad of the
/// Endless level; those that need the last waves start there through the level's debug start
/// wave, as the options' level field sets it. Contacts with a given object are delivered as the
/// physics would deliver them when the bot reaches it.
/// </summary>
public class RunEventsTests : GameTest
{
    Player m_player;

    /// <summary>A fresh start with these saved values, then one tap on the pad launches the bot.</summary>
    Player Launch(int wave, params (string key, int value)[] save)
    {
        ToEndless(() =>
        {
            foreach (var (key, value) in save)
                ObscuredPrefs.SetInt(key, value);
        });
        Wait(2f);
        Find<LevelControler>().GoToSpecificWorld = wave;
        Tap();
        return m_player = Find<Player>();
    }

    string State => typeof(Player).GetField("m_state", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(m_player).ToString();

    bool Landed() => WaitUntil(() => State == "Turning", 10f);

    void Touch(Component thing) => Touch(m_player, thing);

    PlayerUIRoot Hud => Find<CameraRoot>().PlayerUI;

    int Gold => m_player.RunInformation.GetRunGold();

    /// <summary>Flies into the hard-spawned gift, waits out its take-off animation and closes the power-up card.</summary>
    void CollectPowerUp(PowerUpType expected)
    {
        PowerUpGift gift = null;
        Assert.True(WaitUntil(() => (gift = Find<PowerUpGift>()) != null && gift.CollectEffect.FiredTriggers.Contains("Collect"), 5f));
        Assert.Equal(0f, Time.timeScale);
        Assert.True(WaitUntil(() => Find<TutoPowerUpRoot>() != null, 4f));
        Assert.Equal(expected, m_player.GetPowerType());
        Assert.Equal(0f, Time.timeScale);
        Click("ImageTuto");
        Assert.Equal(1f, Time.timeScale);
    }

    [Fact]
    public void ALootboxPickedUpShowsOnTheHudAndStartsItsCooldown()
    {
        Launch(3, ("BestWave", 3));
        Assert.True(Landed());
        Assert.False(Hud.Lootbox.gameObject.activeSelf);

        Touch(Find<Lootbox>());
        Wait(0.1f);
        Assert.True(Hud.Lootbox.gameObject.activeSelf);
        Assert.Equal(1, m_player.RunInformation.HasLootbox());
        Assert.Null(Find<Lootbox>());
        Assert.False(LootboxManager.instance.NeedLootbox());

        Touch(Find<KillTrigger>());
        Assert.True(m_player.IsDead());
        Assert.False(LootboxManager.instance.NeedLootbox()); // two more runs to go
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void APowerUpGiftGivesItsTimedPowerAndUnlocksItForGood()
    {
        // Every earlier power-up owned and 23 patterns finished: the Eclator's threshold (22) offers it.
        Launch(0, ("MAGNETOR", 1), ("DESTRUCTOR", 1), ("PROPULSOR", 1), ("METEOR", 1), ("ESQUIVATOR", 1), ("PatternFinished", 23));
        CollectPowerUp(PowerUpType.Eclator);
        float end = Time.time + PlayerPrefab.PowerUpLevels[1].data;
        Assert.Equal(1, ObscuredPrefs.GetInt("ECLATOR"));
        Assert.All(Engine.Live<PatternInfo>(), p => Assert.StartsWith("Eclator_0", p.name));

        // Its mines blow up on contact, each for a coin.
        int mines = Engine.Live<BaseEnemy>().Count(), gold = Gold;
        Assert.True(WaitUntil(() => Engine.Live<BaseEnemy>().Count() < mines && Gold > gold, 3f));
        Assert.False(m_player.IsDead());

        // It lasts its level's time, then ends by itself with ten coins.
        Assert.True(WaitUntil(() => m_player.GetPowerType() == PowerUpType.None, 12f));
        Assert.InRange(Time.time, end - 0.3f, end + 0.3f);
        gold = Gold;
        Assert.True(WaitUntil(() => Gold >= gold + 10, 8f));
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void TouchingAMobKillsTheBotUnlessTheShieldTakesTheHit()
    {
        Launch(3, ("BestWave", 3), ("Shield", 1));
        Assert.True(Landed());
        var lasers = Engine.Live<LaserMob>().ToList();
        Assert.Equal(2, lasers.Count);

        // The shield takes the laser: it is spent, the linked lasers blow up together.
        Touch(Find<LaserCollider>());
        Assert.False(m_player.IsDead());
        Assert.Equal(0, ObscuredPrefs.GetInt("Shield"));
        Assert.True(Hud.ConsumeUi.Root.activeSelf);
        Assert.Contains(SdkHost.Sounds, s => s.Path == "event:/SD/Bot/SFX_Bot_Shield_Apparition_01");
        Assert.True(WaitUntil(() => lasers.All(l => l == null) && !m_player.Shield.gameObject.activeSelf, 5f));

        // Without it, a mob kills: its reason, its death animation, and the mob bursts.
        var pike = Engine.Live<Pike>().Single(m => m.GetType() == typeof(Pike));
        Touch(pike);
        Assert.True(m_player.IsDead());
        Assert.Contains(m_player.RunInformation.DeathrReason, Enumerable.Range(0, 4).Select(i => TranslationBase.Instance.GetTranslationFor("GO_MOB_00" + i)));
        Assert.Contains("Death_Ennemy", m_player.GetComponent<Animator>().FiredTriggers);
        Wait(0.1f);
        Assert.True(pike == null);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void RunConsumablesShowTheirPopUpWhileTimeStandsStill()
    {
        Launch(3, ("BestWave", 3), ("Cash", 1), ("Drink", 1), ("FuelBonus", 1));
        ItemConsumeUI popUp = Hud.ConsumeUi;
        Assert.True(WaitUntil(() => popUp.Root.activeSelf, 3f)); // the cash machine, spent at take-off
        Assert.Equal(0f, Time.timeScale);
        Assert.Equal(0, ObscuredPrefs.GetInt("Cash"));
        Assert.Equal(PlayerPrefab.CashMachineLevels[0].data, m_player.CashMachine.Multiplicator);
        Assert.Equal(0, ObscuredPrefs.GetInt("Drink"));
        Assert.Equal((int)(PlayerPrefab.ReactorLevels[0].data + PlayerPrefab.EnergyDrinkLevels[0].data), m_player.Reactor.MaxReactorCharge);
        Assert.True(WaitUntil(() => !popUp.Root.activeSelf, 3f));
        Assert.Equal(1f, Time.timeScale);

        // The fuel drink waits for the ship: a bigger tank at once, its fuel two seconds later.
        Assert.True(Landed());
        float fuel = m_player.Tanker.CurrentFuelCharge;
        Assert.Equal(PlayerPrefab.FuelTankerLevels[0].data + PlayerPrefab.FuelBoostLevels[0].data, m_player.Tanker.MaxFuelCharge);
        Touch(Find<Ship>());
        Assert.True(popUp.Root.activeSelf);
        Assert.Contains(SdkHost.Sounds, s => s.Path == "event:/SD/Bot/SFX_Bot_Bonus_Drink_01");
        Assert.Equal(fuel, m_player.Tanker.CurrentFuelCharge);
        Wait(2.1f);
        Assert.Equal(fuel + PlayerPrefab.FuelBoostLevels[0].data, m_player.Tanker.CurrentFuelCharge);
        Assert.Equal(0, ObscuredPrefs.GetInt("FuelBonus"));
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void LandingOnTheShipHyperjumpsThroughTheBeltToTheNextWave()
    {
        Launch(3, ("BestWave", 3), ("StartFuelLevel", 2), ("TankerLevel", 1));
        Assert.True(Landed());
        var level = Find<LevelControler>();
        Touch(Find<Ship>());
        Assert.Equal(4, level.GetCurrentWave());

        Wait(2f);
        Assert.True(Find<CameraRoot>().HyperJumpRoot.gameObject.activeSelf); // the landing's fade-out, cut short, leaves the ship's background
        Tap();
        Assert.True(WaitUntil(() => ObscuredPrefs.HasKey("HyperJumpAsteroids3"), 15f)); // the safe area keeps the belt
        string[] lines = ObscuredPrefs.GetString("HyperJumpAsteroids3").Split(';');
        Assert.Equal(3, lines.Length);
        Assert.All(lines, line => Assert.Single(line.Split(','), a => a == "0")); // one asteroid broken a line

        // Normal asteroids cost fuel and pay 3 coins, gold ones pay 15; the wave's coins are worth 3.
        float fuelPerAsteroid = Patterns.Waves[3].fuelPerAsteroid;
        int normal = (int)((PlayerPrefab.FuelStartLevels[2].data - m_player.Tanker.CurrentFuelCharge) / fuelPerAsteroid);
        Assert.Equal(3 * (3 * normal + 15 * (3 - normal)), Gold);

        Assert.True(WaitUntil(() => State == "Turning", 15f));
        Assert.DoesNotContain("event:/SD/Bot/SFX_Bot_HyperFly_01", SdkHost.PlayingSounds); // neither the tap's nor the jump's flight sound
        Assert.Equal(4, ObscuredPrefs.GetInt("BestWave"));
        Assert.True(SdkHost.Achievements.ContainsKey("ACHIEVEMENT_ID_WAVE_4"));
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void TheMeteorRewardsATapInsideItsRingAndFailsWhenPassed()
    {
        // The first three power-ups owned and 15 patterns finished: the Meteor's threshold (14) offers it.
        Launch(0, ("MAGNETOR", 1), ("DESTRUCTOR", 1), ("PROPULSOR", 1), ("PatternFinished", 15));
        CollectPowerUp(PowerUpType.Meteor);
        Assert.True(WaitUntil(() => Hud.WarningRoot.activeSelf, 3f));

        var meteors = Engine.Live<HyperjumpMeteor>().OrderBy(m => m.transform.position.y).ToList();
        float Distance(HyperjumpMeteor m) => m.CollisionPoint.transform.position.y - m_player.transform.position.y;
        Assert.True(WaitUntil(() => meteors[0].targetRoot.activeSelf && Distance(meteors[0]) < Encounters.MeteorRewards[0].threshold, 5f));
        float fuel = m_player.Tanker.CurrentFuelCharge;
        int gold = Gold;
        Tap();
        Assert.Equal("PERFECT", meteors[0].SuccesText.text);
        Assert.Equal(fuel + Encounters.MeteorRewards[0].fuel, m_player.Tanker.CurrentFuelCharge);
        Assert.True(WaitUntil(() => Gold >= gold + Encounters.MeteorRewards[0].gold, 3f));

        Assert.True(WaitUntil(() => meteors[1].SuccesText.text != "", 5f));
        Assert.Equal("Fail", meteors[1].SuccesText.text);
        Assert.Empty(Engine.Exceptions);
    }

    MegaMeteor BossFight()
    {
        MegaMeteor boss = null;
        Assert.True(WaitUntil(() => (boss = Find<MegaMeteor>()) != null && boss.HandRoot.activeSelf, 10f));
        Assert.Equal("MegaMeteor", State);
        return boss;
    }

    void Strike()
    {
        Tap();
        Wait(Encounters.BossStrikeDelay + 0.1f);
    }

    [Fact]
    public void TheBossTakesEachStrikeAndKeepsItsLifeWhenTheFuelRunsOut()
    {
        Launch(4, ("BestWave", 4));
        BossFight();
        float fuel = m_player.Tanker.CurrentFuelCharge;
        for (int i = 0; i < 3; i++)
            Strike();
        Assert.True(m_player.Tanker.CurrentFuelCharge < fuel);
        Assert.True(WaitUntil(() => m_player.IsDead(), 10f));
        Assert.Equal(Encounters.BossLife - 3 * Encounters.BossStrike, ObscuredPrefs.GetInt("MegaMeteor"));
        Assert.Equal("MEGA_METOR_DEATH", m_player.RunInformation.DeathrReason);
        Assert.Contains("Death_Explode", m_player.GetComponent<Animator>().FiredTriggers);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void BeatingTheBossRollsTheCreditsAndEndsTheRun()
    {
        // An earlier fight left the boss two strikes from its end.
        Launch(4, ("BestWave", 4), ("MegaMeteor", 2 * Encounters.BossStrike));
        BossFight();
        Strike();
        Strike();
        CreditControler credits = null;
        Assert.True(WaitUntil(() => (credits = Find<CreditControler>()) != null, 10f));
        Assert.False(ObscuredPrefs.HasKey("MegaMeteor"));
        Assert.StartsWith("World99", Find<CameraRoot>().CurrentWorld.name);
        Assert.True(SdkHost.Achievements.ContainsKey("ACHIEVEMENT_ID_PLACEHOLDER"));

        var rows = Engine.Live<CreditVisualEntry>().ToList();
        Assert.Equal(Encounters.Credits.Select(c => c.job).OrderBy(j => j), rows.Select(r => r.JobText.text).OrderBy(j => j));
        Assert.Equal(10, rows.Single(r => r.JobText.text == Encounters.Credits[0].job).JobText.fontSize);
        Assert.Equal(Encounters.Credits.Count(c => c.bot), Engine.Live<Deadbot>().Count());

        // Past the credits the run ends, finished, and cannot go on.
        Assert.True(WaitUntil(() => m_player.IsDead(), 15f));
        Assert.False(m_player.RunInformation.CanContinue);
        Assert.True(WaitUntil(() => Find<GameOverView>() != null, 3f));
        Assert.Equal("MEGA_METOR_FINISHED", Find<GameOverView>().DeathReason.text);
        Assert.Empty(Engine.Exceptions);
    }
}
