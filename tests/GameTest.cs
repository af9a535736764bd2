using System;
using System.IO;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine.SceneManagement;
using UnityEngine;
using UnityStandIn;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// A fresh start of the game on its own save folder, driven as a player would: time passes in
/// frames, taps and button presses go through the host's input.
/// </summary>
public abstract class GameTest : IDisposable
{
    protected readonly string DataPath;

    protected GameTest()
    {
        DataPath = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(DataPath);
        GC.KeepAlive(s_initialStatics); // taken before any test changes the game's statics
    }

    public virtual void Dispose()
    {
        try { Directory.Delete(DataPath, true); } catch (IOException) { }
        try { Directory.Delete(DataPath + "-cloud", true); } catch (IOException) { } // the platform cloud's default folder
    }

    /// <summary>A new start of the app (on another save folder if given): the game's static state as a new process would have it.</summary>
    protected void Boot(string dataPath = null)
    {
        foreach (var (field, value) in s_initialStatics)
            field.SetValue(null, value);
        Host.Game.Boot(dataPath ?? DataPath);
    }

    static readonly List<(FieldInfo, object)> s_initialStatics = typeof(Player).Assembly.GetTypes()
        .Where(t => !t.ContainsGenericParameters)
        .SelectMany(t => t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
        .Where(f => !f.IsInitOnly && !f.IsLiteral)
        .Select(f => (f, f.GetValue(null)))
        .ToList();

    protected void Wait(float seconds) => Engine.Run(seconds);

    protected bool WaitUntil(Func<bool> condition, float maxSeconds = 10f) => Engine.RunUntil(condition, maxSeconds);

    protected void Tap() => Tap(new Vector2(Screen.width / 2f, Screen.height / 2f));

    protected void Tap(Vector2 screenPosition)
    {
        InputHost.Tap(screenPosition);
        Engine.Run(0.1f);
    }

    protected void Click(string objectName)
    {
        Assert.True(UIHost.Click(objectName), "no button to press: " + objectName);
        Engine.Run(0.1f);
    }

    /// <summary>
    /// From a fresh start to the Endless level, as a returning player gets there after that many runs,
    /// with the saved values that <paramref name="save"/> writes before the level reads them.
    /// </summary>
    protected void ToEndless(Action save = null, int bots = 1, bool openShop = false)
    {
        Boot();
        LevelControler.s_openShopOnLoad = openShop;
        ObscuredPrefs.SetInt("BotCount", bots);
        save?.Invoke();
        Assert.True(WaitUntil(() => SceneManager.GetActiveScene().name == "SplashScreen", 2f));
        Wait(2.5f);
        Tap();
        Assert.True(WaitUntil(() => Find<Player>() != null, 5f));
        Wait(1f);
    }

    /// <summary>The contact the engine delivers when the bot touches a pickup.</summary>
    protected static void Touch(Player player, Component pickup) =>
        Messages.Send(player.gameObject, "OnTriggerEnter2D", pickup.GetComponent<Collider2D>());

    /// <summary>The launch gauge as the pad's shader shows it.</summary>
    protected static float PadGauge()
    {
        var block = new MaterialPropertyBlock();
        Find<PadElements>().GaugesRenderers[0].GetPropertyBlock(block);
        return block.GetFloat(Shader.PropertyToID("_Value"));
    }

    /// <summary>What the game prints while <paramref name="act"/> runs.</summary>
    protected static string Printed(Action act)
    {
        var writer = new StringWriter();
        TextWriter console = Console.Out;
        Console.SetOut(writer);
        try { act(); }
        finally { Console.SetOut(console); }
        return writer.ToString();
    }

    protected static T Find<T>() where T : Component => Engine.Live<T>().FirstOrDefault();
}
