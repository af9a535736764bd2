using System;
using System.Linq;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityStandIn;
using Xunit;

/// <summary>
/// The run, first part: from the pad up through the first patterns of the Endless level. The
/// bot is flown as a player would, tapping when it faces where it should go; a lone planet, which
/// the patterns do not bring, is laid in its way, and pickups already on its way are touched as the
/// physics would report it.
/// </summary>
public class LaunchAndFlightTests : GameTest
{
    [Fact]
    public void TheBotLaunchesFromThePadWithThePadGauge()
    {
        ToPad(() => ObscuredPrefs.SetInt("StartJump", 1));
        var hud = Find<CameraRoot>().PlayerUI.GetComponent<CanvasGroup>();

        Tap(new Vector2(540, 1900)); // the screen's top edge
        Wait(1f);
        Assert.Equal(0f, PadGauge());
        Assert.Equal(0f, hud.alpha);

        Tap(); // opens the gauge and shows the run's HUD
        Wait(1f);
        Assert.Equal(1f, hud.alpha);
        float a = PadGauge(); Wait(0.1f);
        Assert.NotEqual(a, PadGauge());

        var cancel = Host.Scenes.LevelComponentScene.CancelButtonArea;
        Tap(cancel.position + cancel.size / 2); // a tap on the cancel button launches nothing
        Assert.DoesNotContain(SdkHost.Sounds, s => s.Path == "event:/SD/Bot/SFX_Bot_LaunchBase_01");
        Click("CancelButton");
        Assert.Equal(0f, PadGauge());
        Wait(1f);
        Assert.Equal(0f, hud.alpha);
        Assert.True(OnPad);

        Tap();
        Assert.True(WaitUntil(() => PadGauge() > 0.97f, 3f));
        Tap();
        Assert.Contains(SdkHost.Sounds, s => s.Path == "event:/SD/Bot/SFX_Bot_LaunchBase_01");
        Assert.Contains(SdkHost.Sounds, s => s.Path == "event:/SD/Bot/SFX_Bot_Perfect_01");
        Assert.True(WaitUntil(() => !OnPad, 3f));
        Wait(0.5f);
        Assert.InRange(ObscuredPrefs.GetInt("Punch"), 97, 100); // the bot punched the piggy bank at the gauge's value
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void ThePiggyBankKeepsItsContentAndPaysWhenFull()
    {
        ToPad();
        Tap(); // without the start-jump upgrade one tap takes off at half strength
        Assert.True(WaitUntil(() => ObscuredPrefs.GetInt("Punch") == 50, 4f));
        Assert.Equal("0", Money);

        ToPad();
        Tap();
        // 15 coins, the punching bonus of level 0 and its 10 coins, a coin worth 1 in wave 0.
        Assert.True(WaitUntil(() => Money == "35", 4f));
        Assert.Equal(0, ObscuredPrefs.GetInt("Punch"));
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void APerfectStartJumpSkipsAWaveAndTheItemsAreSpent()
    {
        ToPad(() =>
        {
            ObscuredPrefs.SetInt("StartJump", 2);
            ObscuredPrefs.SetInt("Drink", 1);
            ObscuredPrefs.SetInt("Cash", 1);
        });
        Tap();
        Assert.True(WaitUntil(() => PadGauge() > 0.97f, 3f));
        Tap();
        Assert.True(WaitUntil(() => Find<CameraRoot>().CurrentWorld.name.StartsWith("World02"), 5f));
        Wait(1f);

        var patterns = Engine.Live<PatternInfo>(includeInactive: true).ToList();
        Assert.Equal("PowerUpStart(Clone)", patterns[0].name);
        Assert.Equal(4, patterns.Count); // the power-up pattern and three of the wave
        Assert.InRange(Meters, 1000, 2000); // wave 1 starts at 1000 m
        var gauges = Find<CameraRoot>().PlayerUI.ReactorRoot.GetComponentsInChildren<ReactorGauge>();
        Assert.Equal(2, gauges.Length); // the energy drink's charge
        Assert.Single(gauges, g => g.StepFillReactor.GetComponent<UnityEngine.UI.Image>().color.Equals(Color.green));
        Assert.Equal(0, ObscuredPrefs.GetInt("Drink"));
        Assert.Equal(0, ObscuredPrefs.GetInt("Cash"));
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void TheBotOrbitsJumpsRidesTheBumpersThroughARechargerAndIsThrownOffABurstingPlanet()
    {
        ToPad();
        Launch();
        Planet a = Here;
        Assert.InRange(Dist(a), 4.8f, 5.2f); // at the planet's surface
        Vector3 was = P.transform.position;
        Wait(0.5f);
        Assert.NotEqual(was, P.transform.position);
        Assert.InRange(Dist(a), 4.8f, 5.2f); // turning around it

        // Up to the pattern with a way by the bumpers, beside its bursting planet.
        JumperBumper manual;
        while ((manual = Engine.Live<JumperBumper>().FirstOrDefault(b => !b.AutoJump && Dist(b) < 30)) == null)
            JumpTo(NextAbove(Here));
        JumperBumper auto = Engine.Live<JumperBumper>().Where(b => b.AutoJump).OrderBy(Dist).First();
        RectTransform charge = Find<CameraRoot>().PlayerUI.ReactorRoot.GetComponentInChildren<ReactorGauge>().GetComponent<RectTransform>();
        float full = charge.sizeDelta.y;
        JumpAt(manual.transform.position);
        Assert.True(WaitUntil(() => Dist(manual) < 5f, 1f));
        Tap(); // close to it, a dash: the reactor's one charge
        Assert.True(WaitUntil(() => Dist(manual) < 0.1f, 3f));
        Wait(1f);
        Assert.True(Dist(manual) < 0.1f); // a manual bumper holds the bot until a tap
        Assert.Equal(20f, Camera.main.orthographicSize); // the camera zone crossed on the way zooms out
        Assert.True(charge.sizeDelta.y < full);
        Tap();
        Assert.True(WaitUntil(() => Orbiting && !(Here is JumperBumper) && Here.transform.position.y > auto.transform.position.y, 5f)); // thrown on by the automatic one
        Assert.Equal(2, SdkHost.Sounds.Count(s => s.Path == "event:/SD/Bot/SFX_Bot_Canon_Shot_01"));
        Wait(0.1f);
        Assert.Equal(full, charge.sizeDelta.y); // the recharger on the way

        while (Here.PlanetStyle != PlanetType.Bursting)
            JumpTo(NextAbove(Here));
        Planet bursting = Here;
        Vector3 where = bursting.transform.position;
        Assert.True(WaitUntil(() => bursting == null, 5f)); // half a turn on it: it breaks and throws the bot off
        Wait(0.2f);
        Assert.True((P.transform.position - where).magnitude > 6f);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void InSpaceTheShieldSavesOnceTheReactorDashesAndTheOxygenRunsOut()
    {
        ToPad(() => ObscuredPrefs.SetInt("Shield", 1));
        Launch();
        Planet b = NextAbove(Here);
        JumpTo(b);

        JumpAt(b.transform.position + Outward(b) * 100);
        Assert.True(WaitUntil(() => P.Bottle.Visual.activeSelf, 2f)); // the oxygen warning, 1.5 s before the end
        Vector3 from = P.transform.position;
        Wait(0.05f);
        Vector3 heading = (P.transform.position - from).normalized;
        Vector3 side = Quaternion.Euler(0, 0, 90) * heading;
        var field = UnityEngine.Object.Instantiate(Find<LevelControler>().Patterns.PlanetList[Host.Assets.Patterns.PlanetNormal],
            P.transform.position + heading * 15 + side * 8, Quaternion.identity); // a planet whose gravity field is on the way
        Assert.True(WaitUntil(() => !P.Bottle.Visual.activeSelf, 1f)); // the field refills the bottle
        Wait(0.4f);
        from = P.transform.position;
        Wait(0.05f);
        Assert.True(Angle(side, P.transform.position - from) < 85f); // and pulls the bot towards its planet
        Assert.False(Orbiting);
        Assert.True(WaitUntil(() => Orbiting, 8f)); // out of oxygen: the shield breaks and the bot dashes to another planet
        Assert.NotEqual(b, Here);
        Assert.InRange(Dist(Here), 4.8f, 5.2f);
        Assert.Equal(0, ObscuredPrefs.GetInt("Shield"));

        Settle();
        JumpAt(Here.transform.position + Outward(Here) * 100);
        Wait(0.3f);
        Tap(); // the reactor's charge: a dash to the nearest planet
        Assert.True(WaitUntil(() => Orbiting, 2f));

        Settle();
        int Warnings(string action = "Start") => SdkHost.Sounds.Count(s => s.Path == "event:/SD/Bot/SFX_Bot_Death_Warning_01" && s.Action == action);
        int warnings = Warnings();
        JumpAt(Here.transform.position + Outward(Here) * 100);
        Wait(0.3f);
        Tap(); // no charge left
        Assert.Contains(SdkHost.Sounds, s => s.Path == "event:/SD/Shop/SFX_Shop_Item_NoMoney_01");
        Assert.True(WaitUntil(() => Find<GameOverView>() != null, 8f));
        Assert.Equal(warnings + 1, Warnings()); // one oxygen warning, not one a frame
        Assert.Equal(Warnings(), Warnings("Release")); // each released, to go when it ends
        Assert.Contains(Find<GameOverView>().DeathReason.text, new[] { "Out of air, far from any planet.", "Lost in space.", "The oxygen ran out.", "Too far to breathe." });
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void FarFromAnyPlanetAMineBreaksTheShieldAndTheBotFliesOn()
    {
        ToPad(() => ObscuredPrefs.SetInt("Shield", 1));
        Launch();
        JumpAt(Here.transform.position + Outward(Here) * 100);
        Assert.True(WaitUntil(() => Dist(Here) > 101f, 4f)); // no planet within the shield's dash
        Vector3 from = P.transform.position;
        Wait(0.02f);
        var mine = UnityEngine.Object.Instantiate(Find<LevelControler>().Patterns.EnemyList[Host.Assets.Patterns.EnemyMine],
            P.transform.position + (P.transform.position - from).normalized * 2, Quaternion.identity); // a mine on the way
        Assert.True(WaitUntil(() => mine == null, 1f));
        Assert.Equal(0, ObscuredPrefs.GetInt("Shield")); // the shield broke on it
        Assert.False(P.IsDead());
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void PatternsComeAsTheBotClimbsTheMeterCountsAndGhostsOfThisSessionFloat()
    {
        ToPad();
        Launch();
        Assert.Equal(4, Engine.Live<PatternInfo>(includeInactive: true).Count()); // the power-up pattern and three
        int start = Meters;
        while (ObscuredPrefs.GetInt("PatternFinished") < 2)
            JumpTo(NextAbove(Here));
        Assert.Equal(6, Engine.Live<PatternInfo>(includeInactive: true).Count()); // one more at each pattern's end
        Assert.Single(Engine.Live<Ship>()); // the wave's five patterns are out: its ship closes it
        Assert.InRange(Meters, start + 100, start + 200);
        Assert.EndsWith(" m", Find<CameraRoot>().PlayerUI.MeterRoot.MeterTExt.text);

        JumpAt(Here.transform.position + Outward(Here) * 100); // lost in space
        RestartAfterDeath();
        Assert.Empty(Engine.Live<Deadbot>());
        Launch();
        var ghost = Assert.Single(Engine.Live<Deadbot>()); // where the last bot died, two patterns up
        Assert.Equal(Engine.Live<PatternInfo>(true).ElementAt(2).transform, ghost.transform.parent);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void CoinsPayTimesTheCashMachineAndALineCollectedInOrderIsPerfect()
    {
        ToPad(() => ObscuredPrefs.SetInt("Cash", 1));
        Launch();
        Touch(Engine.Live<Coin>().OrderBy(c => c.transform.position.y).Last());
        Assert.Equal("2", Money); // coin value 1 in wave 0, times 2 with the cash machine

        int coins = 0, money = 0;
        while (!SdkHost.Sounds.Any(s => s.Path == "event:/SD/Bot/SFX_Bot_Perfect_01"))
        {
            coins = Engine.Live<Coin>().Count();
            money = int.Parse(Money);
            JumpTo(NextAbove(Here));
        }
        // The magnet drew the line in, in order: the last coin gave the perfect feedback and its five coins.
        Assert.True(WaitUntil(() => Engine.Live<Coin>().Count() <= coins - 6, 3f));
        Assert.Equal(money + 2 * (6 + 5), int.Parse(Money)); // each pays once, also the five that burst out of the bot
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void FuelReactorChargesAndDailyBoltsAreCollected()
    {
        ToPad();
        Launch();
        FuelCollectRoot fuel = Find<CameraRoot>().PlayerUI.FuelCollectRoot;
        Assert.Equal(400f / 4, fuel.BG.sizeDelta.y); // tank level 0 of four
        Assert.Equal(fuel.BG.sizeDelta.y / 2, fuel.FillImageRed.sizeDelta.y); // 5 of 10 at take-off
        Touch(Engine.Live<Fuel_Barrel>().First());
        Wait(1f);
        Assert.Equal(fuel.BG.sizeDelta.y, fuel.FillImage.sizeDelta.y); // 5 + 15, up to the tank's 10

        ReactorGauge charge = Find<CameraRoot>().PlayerUI.ReactorRoot.GetComponentInChildren<ReactorGauge>();
        float full = charge.GetComponent<RectTransform>().sizeDelta.y;
        JumpTo(NextAbove(Here));
        JumpAt(Here.transform.position + Outward(Here) * 100);
        Wait(0.3f);
        Tap(); // dash
        Assert.True(WaitUntil(() => Orbiting, 2f));
        Assert.True(charge.GetComponent<RectTransform>().sizeDelta.y < full);

        ToEndless(() => ObscuredPrefs.SetInt("PatternFinished", 5));
        Click("SwitchModeButton");
        Assert.True(WaitUntil(() => SceneManager.GetActiveScene().name == "DailyChallenge" && Find<Player>() != null, 10f));
        Wait(2f);
        Launch();
        Text count = Find<CameraRoot>().PlayerUI.DailyCollectibleRoot.CollectibleCountText;
        Assert.Equal("0/" + P.DailyCollectibleTotalCount, count.text);
        Touch(Engine.Live<Daily_Collectible>().First());
        Assert.Equal("1/" + P.DailyCollectibleTotalCount, count.text);
        while (ObscuredPrefs.GetInt("PatternFinished") == 5)
            JumpTo(NextAbove(Here));
        Assert.Equal(6, ObscuredPrefs.GetInt("PatternFinished")); // the session's first pattern adds to the saved count
        Assert.Empty(Engine.Exceptions);
    }

    /// <summary>The camera of a flight on the Esquivator, and the coins of a power-up that runs its time.</summary>
    [Fact]
    public void TheEsquivatorFramesBothLanesAlikeAndEndsWithCoinsAroundTheBot()
    {
        ToPad(() =>
        {
            foreach (string owned in new[] { "MAGNETOR", "DESTRUCTOR", "PROPULSOR", "METEOR" })
                ObscuredPrefs.SetInt(owned, 1);
            ObscuredPrefs.SetInt("PatternFinished", 19); // the Esquivator's threshold (18) is passed
        });
        Tap();
        PowerUpGift gift = null;
        Assert.True(WaitUntil(() => (gift = Find<PowerUpGift>()) != null && gift.CollectEffect.FiredTriggers.Contains("Collect"), 5f));
        Assert.True(WaitUntil(() => Find<TutoPowerUpRoot>() != null, 4f)); // its take-off animation
        Click("ImageTuto");

        // Lanes 12 apart: the camera stays between them, 6 to the side of the bot on either lane.
        Wait(0.5f);
        Assert.Equal(6f, Camera.main.transform.position.x - P.transform.position.x, 2);
        Tap();
        Wait(0.5f);
        Assert.Equal(-6f, Camera.main.transform.position.x - P.transform.position.x, 2);

        Assert.True(WaitUntil(() => P.GetPowerType() == PowerUpType.None, 10f));
        Assert.True(WaitUntil(() => Engine.Live<Coin>().Count(c => Dist(c) < 5f) == 10, 1f)); // its ten coins burst from the bot
        Assert.Empty(Engine.Exceptions);
    }

    // ---------------------------------------------------------------------------------------

    void ToPad(Action prefs = null)
    {
        ToEndless(prefs);
        Wait(1f); // the bot comes out of the pad's door
    }

    Player P => Find<Player>();
    int Meters => int.Parse(Find<CameraRoot>().PlayerUI.MeterRoot.MeterTExt.text.Split(' ')[0]);
    string Money => Find<CameraRoot>().PlayerUI.MoneyLabel.text.Trim();
    bool OnPad => (P.transform.position - Find<LevelControler>().LaunchPoint.position).magnitude < 0.5f;

    bool Orbiting => P.Visor.activeSelf;
    Planet Here => Engine.Live<Planet>().OrderBy(Dist).First();
    float Dist(Component c) => (c.transform.position - P.transform.position).magnitude;

    /// <summary>Takes off at once (no start-jump upgrade) and lands on the first planet, whose hyper-landing locks the input a while.</summary>
    void Launch()
    {
        Tap();
        Assert.True(WaitUntil(() => Orbiting, 10f));
        Wait(1.5f);
    }

    /// <summary>The nearest planet higher up.</summary>
    Planet NextAbove(Planet here) => Engine.Live<Planet>()
        .Where(p => !(p is JumperBumper) && p.transform.position.y > here.transform.position.y + 5)
        .OrderBy(p => p.transform.position.y).First();

    void Touch(Component pickup) => Touch(P, pickup);

    /// <summary>Through the game-over report to its restart button.</summary>
    void RestartAfterDeath()
    {
        Assert.True(WaitUntil(() => Find<GameOverView>() != null, 8f));
        GameOverView view = Find<GameOverView>();
        Assert.True(WaitUntil(() =>
        {
            if (view.Challenge.NextBtn.activeInHierarchy) UIHost.Click("NextBtn");
            else InputHost.Tap(new Vector2(Screen.width / 2f, Screen.height / 2f));
            return view.RestartBtn.activeInHierarchy;
        }, 20f));
        Click("RestartBtn");
        Assert.True(WaitUntil(() => Find<Player>() != null && Find<Player>().Visor != null, 8f));
        Wait(3f);
    }

    /// <summary>Lets the camera catch up with the bot after a long dash.</summary>
    void Settle() => Assert.True(WaitUntil(() => ((Vector2)(Camera.main.transform.position - P.transform.position)).magnitude < 10f, 5f));

    /// <summary>Sideways, away from the column the patterns climb: empty space.</summary>
    static Vector3 Outward(Planet planet) => new Vector3(planet.transform.position.x > 0 ? 1 : -1, 0, 0);

    /// <summary>Taps when the orbiting bot faces that point.</summary>
    void JumpAt(Vector3 point)
    {
        Assert.True(WaitUntil(() => Orbiting && Angle(P.transform.up, point - P.transform.position) < 3f, 10f));
        Tap();
    }

    void JumpTo(Planet planet)
    {
        JumpAt(planet.transform.position);
        Assert.True(WaitUntil(() => Orbiting && Here == planet, 6f));
    }

    static float Angle(Vector3 a, Vector3 b) => (float)(Math.Acos(Math.Clamp(Vector3.Dot(a.normalized, b.normalized), -1f, 1f)) * 180 / Math.PI);
}
