using System;
using System.IO;
using System.Linq;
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
    }

    public virtual void Dispose()
    {
        try { Directory.Delete(DataPath, true); } catch (IOException) { }
    }

    protected void Boot() => Host.Game.Boot(DataPath);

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

    protected static T Find<T>() where T : Component => Engine.Live<T>().FirstOrDefault();
}
