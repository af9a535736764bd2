/*
 * Checks the game's outside services through the test host's records. It covers the Facebook share
 * button's login-then-post sequence, the local notifications scheduled on pause or quit and
 * cancelled on resume, and a standalone notification test scene that asks for a permission. Java
 * plugin calls are read from SdkHost.JavaCalls, which tests clear just before the step they
 * inspect, and Sent filters out the scheduling calls.
 */
using System;
using System.Linq;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityStandIn;
using Xunit;

/// <summary>Facebook share, local notifications (rate-us is in GameOverTests).</summary>
public class ServicesTests : GameTest
{
    /// <summary>To the Endless start menu after that many runs, with these saves.</summary>
    void ToLevel(int botCount, Action save = null)
    {
        // Runs ToEndless with the saves and bot count, then waits a second on the start menu.
        ToEndless(save, botCount);
        Wait(1f);
    }

    [Fact]
    public void ShareLogsInToReadFirstThenPostsTheScreenshot()
    {
        ToLevel(1);
        GameObject fb = Find<CameraRoot>().SplashCanvas.transform.Find("StartPanel/FBButton").gameObject;
        // SplashCanvas.Initialise hides the share button on the start menu; shown again here to press it.
        Assert.False(fb.activeSelf);
        fb.SetActive(true);

        // The first press only logs in with read permissions and posts nothing.
        Click("FBButton");
        Wait(0.3f);
        Assert.True(Facebook.Unity.FB.IsLoggedIn);
        Assert.Equal(new[] { "public_profile", "email", "user_photos" }, Facebook.Unity.AccessToken.CurrentAccessToken.Permissions);
        Assert.Empty(SdkHost.FacebookGraphCalls);

        // The second press adds the publish permission and makes a single POST of an image to
        // me/photos.
        Click("FBButton");
        Wait(0.3f);
        Assert.Contains("publish_to_groups", Facebook.Unity.AccessToken.CurrentAccessToken.Permissions);
        var post = Assert.Single(SdkHost.FacebookGraphCalls);
        Assert.Equal("me/photos", post.Query);
        Assert.Equal(Facebook.Unity.HttpMethod.POST, post.Method);
        byte[] png = post.Form.GetBinaryData("image");
        // The first four bytes are checked, then the width and height read big-endian at offsets
        // 16 and 20 must equal the screen size, so the screenshot is taken at full size.
        Assert.Equal(new byte[] { 137, 80, 78, 71 }, png.Take(4));
        Assert.Equal(Screen.width, ReadBigEndian(png, 16));
        Assert.Equal(Screen.height, ReadBigEndian(png, 20));
        // The button is usable again after posting.
        Assert.True(fb.GetComponent<Button>().interactable);
        Assert.Empty(Engine.Exceptions);
    }

    /// <summary>
    /// Combines four bytes into an int, most significant byte first; for example 0, 0, 4, 56 gives
    /// 4·256 + 56 = 1080.
    /// </summary>
    static int ReadBigEndian(byte[] bytes, int at) => bytes[at] << 24 | bytes[at + 1] << 16 | bytes[at + 2] << 8 | bytes[at + 3];

    /// <summary>
    /// Keeps only SetNotification calls made on a class whose name ends in .LocalNotification.
    /// </summary>
    static JavaCall[] Sent() => SdkHost.JavaCalls.Where(c => c.ClassName.EndsWith(".LocalNotification") && c.Method == "SetNotification").ToArray();

    [Fact]
    public void PausingSchedulesTheRemindersAndResumingCancelsThem()
    {
        // The daily box becomes due 20 minutes from now.
        DateTime box = DateTime.Now.AddMinutes(20);
        ToLevel(1, () =>
        {
            ObscuredPrefs.SetString("lootDaily", box.ToString());
            PlayerPrefs.SetInt("vibration.enabled", 0);
        });
        // Cleared so that only the pause's calls are checked.
        SdkHost.JavaCalls.Clear();

        Engine.Pause(true);
        // On pause, id 0 is cancelled twice before the box reminder is set, then id 1 is cancelled
        // before the two-day reminder is set.
        Assert.Equal(new[] { "CancelNotification(0)", "CancelNotification(0)", "SetNotification", "CancelNotification(1)", "SetNotification" },
            SdkHost.JavaCalls.Select(c => c.Method == "SetNotification" ? c.Method : c.Method + "(" + c.Args[0] + ")"));
        JavaCall[] sent = Sent();
        Assert.Equal(0, sent[0].Args[0]);
        // The box delay is in milliseconds and lies between 19 and 20 minutes, since a little
        // simulated time passes between seeding the save and pausing.
        Assert.InRange((long)sent[0].Args[1], 19 * 60 * 1000L, 20 * 60 * 1000L);
        Assert.Equal(new object[] { "Your box is ready", "Come back and open your free box!" }, sent[0].Args.Skip(2).Take(2));
        // The second reminder has id 1 and a fixed two-day delay: 2 × 24 × 3600 × 1000 = 172800000
        // ms.
        Assert.Equal(new object[] { 1, 2 * 24 * 3600 * 1000L, "Your bot misses you", "Space is waiting for your next jump." }, sent[1].Args.Take(4));
        // The middle value of these three is 0 here, where vibration.enabled was saved as 0, and 1
        // in the test scene below.
        Assert.Equal(new object[] { 1, 0, 1 }, sent[1].Args.Skip(5).Take(3));
        Wait(0.1f);
        // After the two reminders, the stored last id is 2.
        Assert.Equal(2, PlayerPrefs.GetInt("notification.last.id"));

        SdkHost.JavaCalls.Clear();
        Engine.Pause(false);
        // Resuming cancels everything with a single CancelAll call and resets the stored id to 0.
        Assert.Equal("CancelAll", Assert.Single(SdkHost.JavaCalls).Method);
        Assert.Equal(0, PlayerPrefs.GetInt("notification.last.id"));

        // Not allowed: the old ones are still cancelled, and nothing is scheduled.
        PlayerPrefs.SetInt("notification.enabled", 0);
        Engine.Pause(true);
        Assert.Empty(Sent());
        Assert.Contains(SdkHost.JavaCalls, c => c.Method == "CancelNotification");
        Engine.Pause(false);
        PlayerPrefs.SetInt("notification.enabled", 1);
        Wait(0.1f);

        // With asteroids left in the belt, the two-day reminder may be one of the other two, with the count and the best wave.
        LocalSaveData.instance.AsteroidRemainingCount = 7;
        // A BestRun of 1500 appears as wave 3 in the alternative reminder texts.
        ObscuredPrefs.SetFloat("BestRun", 1500);
        SdkHost.JavaCalls.Clear();
        // Quitting schedules the same two reminders as pausing does.
        Engine.Quit();
        Assert.Equal(2, Sent().Length);
        // The second reminder's title and body must be one of these three pairs, so the check
        // holds whichever one is chosen.
        Assert.Contains(((string)Sent()[1].Args[2], (string)Sent()[1].Args[3]), new[]
        {
            ("Your bot misses you", "Space is waiting for your next jump."),
            ("Asteroids ahead", "7 asteroids are left in wave 3."),
            ("The belt is waiting", "Break the last 7 asteroids of wave 3!"),
        });

        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void TheNotificationTestSceneAsksForTheMicrophoneAndPushesAndCancels()
    {
        Boot();
        // Sound is turned off before the scene opens, and the scene turns it back on.
        PlayerPrefs.SetInt("sound.enabled", 0);
        // Opened on its own, as a build of that one scene would start.
        SceneManager.LoadScene(Host.Scenes.NotificationTestScene.Name);
        Wait(0.1f);
        Assert.Equal(1, PlayerPrefs.GetInt("sound.enabled"));
        var status = Find<PermissionGranterAndNotificationTest>().StatusText;

        Click("GrantAudioPermission");
        // The permission request is the only Java call: arguments 2 and 3 name the object and
        // method to answer, and argument 4 is the permission.
        JavaCall ask = Assert.Single(SdkHost.JavaCalls);
        Assert.EndsWith(".PermissionGranter", ask.ClassName);
        Assert.Equal("grantPermission", ask.Method);
        Assert.Equal(PermissionGranter.RecordAudio, ask.Args[4]);
        // The plugin answers through a message to the named object, as UnitySendMessage does.
        Messages.Send(GameObject.Find((string)ask.Args[2]), (string)ask.Args[3], "granted");
        Assert.Equal("Permission granted !\ngranted", status.text);

        Click("PushNotif");
        Assert.Equal("Notif Pushed", status.text);
        // Here all three values from argument 5 onward are 1.
        Assert.Equal(new object[] { 1, 1, 1 }, Assert.Single(Sent()).Args.Skip(5).Take(3));
        Click("CancelNotif");
        Assert.Equal("Cancel notif ", status.text);
        // Cancelling ends with a CancelAll call.
        Assert.Equal("CancelAll", SdkHost.JavaCalls.Last().Method);
        Assert.Empty(Engine.Exceptions);
    }
}
