using System;
using System.Globalization;
using System.Linq;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityStandIn;
using Xunit;

/// <summary>G1 Facebook share, G2 rate-us, G5 local notifications.</summary>
public class ServicesTests : GameTest
{
    /// <summary>From a fresh start to the Endless start menu, after that many runs.</summary>
    void ToLevel(int botCount, Action save = null)
    {
        Boot();
        ObscuredPrefs.SetInt("BotCount", botCount);
        save?.Invoke();
        Assert.True(WaitUntil(() => SceneManager.GetActiveScene().name == "SplashScreen", 2f));
        Wait(2.5f);
        Tap();
        Assert.True(WaitUntil(() => Find<Player>() != null, 5f));
        Wait(2f);
    }

    [Fact]
    public void ShareLogsInToReadFirstThenPostsTheScreenshot()
    {
        ToLevel(1);
        GameObject fb = Find<CameraRoot>().SplashCanvas.transform.Find("StartPanel/FBButton").gameObject;
        // SplashCanvas.Initialise hides the share button on the start menu; shown again here to press it.
        Assert.False(fb.activeSelf);
        fb.SetActive(true);

        Click("FBButton");
        Wait(0.3f);
        Assert.True(Facebook.Unity.FB.IsLoggedIn);
        Assert.Equal(new[] { "public_profile", "email", "user_photos" }, Facebook.Unity.AccessToken.CurrentAccessToken.Permissions);
        Assert.Empty(SdkHost.FacebookGraphCalls);

        Click("FBButton");
        Wait(0.3f);
        Assert.Contains("publish_to_groups", Facebook.Unity.AccessToken.CurrentAccessToken.Permissions);
        var post = Assert.Single(SdkHost.FacebookGraphCalls);
        Assert.Equal("me/photos", post.Query);
        Assert.Equal(Facebook.Unity.HttpMethod.POST, post.Method);
        byte[] png = post.Form.GetBinaryData("image");
        Assert.Equal(new byte[] { 137, 80, 78, 71 }, png.Take(4));
        Assert.Equal(Screen.width, ReadBigEndian(png, 16));
        Assert.Equal(Screen.height, ReadBigEndian(png, 20));
        Assert.True(fb.GetComponent<Button>().interactable);
        Assert.Empty(Engine.Exceptions);
    }

    static bool Loaded(string scene) => Enumerable.Range(0, SceneManager.sceneCount).Any(i => SceneManager.GetSceneAt(i).name == scene);

    static int ReadBigEndian(byte[] bytes, int at) => bytes[at] << 24 | bytes[at + 1] << 16 | bytes[at + 2] << 8 | bytes[at + 3];

    [Fact]
    public void RateUsAcceptOpensTheStorePageAndBothButtonsCloseThePopup()
    {
        Boot();
        Assert.True(WaitUntil(() => SceneManager.GetActiveScene().name == "SplashScreen", 2f));
        // Nothing in the scripts loads the pop-up (GameOverView.RatePopup is empty): loaded as the engine would.
        SceneManager.LoadScene("RateUs", LoadSceneMode.Additive);
        Wait(1f);
        Assert.True(CosmoRateUsPopup.IsOpen);
        Assert.True(Find<CosmoRateUsPopup>().Hand.activeSelf);

        Click("RateCancelButton");
        Assert.Equal(1, PlayerPrefs.GetInt("Rated", 0));
        Assert.Empty(Engine.OpenedUrls);
        Assert.False(CosmoRateUsPopup.IsOpen);
        Assert.True(Loaded("RateUs"));
        Wait(0.5f);
        Assert.False(Loaded("RateUs"));
        Assert.Null(Find<CosmoRateUsPopup>());

        PlayerPrefs.SetInt("Rated", 0);
        SceneManager.LoadScene("RateUs", LoadSceneMode.Additive);
        Wait(1f);
        Click("RateAcceptButton");
        Assert.Equal("market://details?id=" + Purchaser.s_starterPack.Substring(0, Purchaser.s_starterPack.LastIndexOf('.')), Assert.Single(Engine.OpenedUrls));
        Assert.Equal(1, PlayerPrefs.GetInt("Rated", 0));
        Wait(0.5f);
        Assert.False(Loaded("RateUs"));
        Assert.Contains(SdkHost.Sounds, s => s.Path == "event:/UI/UI_Gen_Clic");
        Assert.Contains(SdkHost.Sounds, s => s.Path == "event:/UI/UI_Gen_NO_Clic");
        Assert.Empty(Engine.Exceptions);
    }

    const string Plugin = "com.pelnerix.android.plugin.LocalNotification";

    [Fact]
    public void PausingSchedulesTheRemindersAndResumingCancelsThem()
    {
        DateTime box = DateTime.Now.AddMinutes(20);
        ToLevel(1, () => ObscuredPrefs.SetString("lootDaily", box.ToString()));
        SdkHost.JavaCalls.Clear();

        Engine.Pause(true);
        var calls = SdkHost.JavaCalls.Where(c => c.ClassName == Plugin).ToList();
        Assert.Equal(new[] { "CancelNotification 0" }, calls.Take(1).Select(c => c.Method + " " + c.Args[0]));
        var sent = calls.Where(c => c.Method == "SetNotification").ToList();
        Assert.Equal(2, sent.Count);
        Assert.Equal(0, sent[0].Args[0]);
        Assert.InRange((long)sent[0].Args[1], 19 * 60 * 1000L, 20 * 60 * 1000L);
        Assert.Equal("Your box is ready", sent[0].Args[2]);
        Assert.Equal(1, sent[1].Args[0]);
        Assert.Equal(2 * 24 * 3600 * 1000L, sent[1].Args[1]);
        Assert.Equal("Your bot misses you", sent[1].Args[2]);
        Assert.Equal("Space is waiting for your next jump.", sent[1].Args[3]);
        Wait(0.1f);
        Assert.Equal(2, PlayerPrefs.GetInt("notification.last.id"));

        SdkHost.JavaCalls.Clear();
        Engine.Pause(false);
        Assert.Equal("CancelAll", Assert.Single(SdkHost.JavaCalls).Method);
        Assert.Equal(0, PlayerPrefs.GetInt("notification.last.id"));

        SdkHost.JavaCalls.Clear();
        Engine.Quit();
        Assert.Equal(2, SdkHost.JavaCalls.Count(c => c.Method == "SetNotification"));
        Assert.Empty(Engine.Exceptions);
    }
}
