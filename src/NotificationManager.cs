/*
 * Reschedules the game's local reminders. Settings and saved values are first copied into static
 * fields. Then, on the calling thread or a pool thread, every id up to the last stored one is
 * cancelled, and a daily loot box reminder plus one of three daily reminders are sent with ids
 * counted from 0. Finally the main thread saves the new count. _alreadyNotifying blocks
 * overlapping runs until SetCurentId clears it.
 */
using System;
using System.Threading;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using UnityEngine.SocialPlatforms;

public class NotificationManager
{
    public static Action<long> Daily1 = t =>
    {
        // Each send takes the next id, so ids run 0, 1, 2 within one run.
        LocalNotification.SendNotification(_currentIdTmp++, t,
            TranslationBase.Instance.GetTranslationFor("Notification_Daily_Title1"),
            TranslationBase.Instance.GetTranslationFor("Notification_Daily_Message1"), true, true, true);
    };

    public static Action<long, int, int> Daily2 = (t, a, w) =>
    {
        LocalNotification.SendNotification(_currentIdTmp++, t,
            TranslationBase.Instance.GetTranslationFor("Notification_Daily_Title2"),
            TranslationBase.Instance.GetTranslationFor("Notification_Daily_Message2", a.ToString(), w.ToString()), true, true, true);
    };

    public static Action<long, int, int> Daily3 = (t, a, w) =>
    {
        LocalNotification.SendNotification(_currentIdTmp++, t,
            TranslationBase.Instance.GetTranslationFor("Notification_Daily_Title3"),
            TranslationBase.Instance.GetTranslationFor("Notification_Daily_Message3", a.ToString(), w.ToString()), true, true, true);
    };

    public static Action<long> DailyLootBox = t =>
    {
        LocalNotification.SendNotification(_currentIdTmp++, t,
            TranslationBase.Instance.GetTranslationFor("Notification_DailyLootbox_Title"),
            TranslationBase.Instance.GetTranslationFor("Notification_DailyLootbox_Message"), true, true, true);
    };


    public static bool PushSoundEnable;
    public static bool PushAllowed;
    public static bool PushVibrationEnable;
    private static int CurrentId
    {
        // Holds the count of ids sent in the last run, or 0 if none was ever saved.
        get { return !PlayerPrefs.HasKey("notification.last.id") ? 0 : PlayerPrefs.GetInt("notification.last.id"); }
        set { PlayerPrefs.SetInt("notification.last.id", value); }
    }

    public static bool SoundEnabled
    {
        // A setting that was never saved reads as enabled.
        get { return !PlayerPrefs.HasKey("sound.enabled") || PlayerPrefs.GetInt("sound.enabled") == 1; }
        set { PlayerPrefs.SetInt("sound.enabled", value ? 1 : 0); }
    }

    public static bool NotificationEnabled
    {
        get { return !PlayerPrefs.HasKey("notification.enabled") || PlayerPrefs.GetInt("notification.enabled") == 1; }
        set { PlayerPrefs.SetInt("notification.enabled", value ? 1 : 0); }
    }

    public static bool VibrationEnabled
    {
        get { return !PlayerPrefs.HasKey("vibration.enabled") || PlayerPrefs.GetInt("vibration.enabled") == 1; }
        set { PlayerPrefs.SetInt("vibration.enabled", value ? 1 : 0); }
    }


    private const int TwoDaysSecondsDuration = 2 * 24 * 3600;

    private static bool _alreadyNotifying = false;
    private static int _currentIdTmp = 0;
    private static string _dailyLootTime;
    private static float _bestRun;
    private static int _dailyPick;

    public static void CalculateAndPushNotifications()
    {
        // Settings and saved values are read here, so the worker only reads plain static fields.
        _maxId = CurrentId;
        PushAllowed = NotificationEnabled;
        PushSoundEnable = SoundEnabled;
        PushVibrationEnable = VibrationEnabled;
        _dailyLootTime = ObscuredPrefs.GetString("lootDaily", DateTime.Now.ToString());
        _bestRun = ObscuredPrefs.GetFloat("BestRun");
        _dailyPick = UnityEngine.Random.Range(0, 3);
        CalculateAndPushNotifOnThread(null);
    }

    public static void CalculateAndPushNotificationsThread()
    {
        _maxId = CurrentId;
        PushAllowed = NotificationEnabled;
        PushSoundEnable = SoundEnabled;
        PushVibrationEnable = VibrationEnabled;
        _dailyLootTime = ObscuredPrefs.GetString("lootDaily", DateTime.Now.ToString());
        _bestRun = ObscuredPrefs.GetFloat("BestRun");
        _dailyPick = UnityEngine.Random.Range(0, 3);
        ThreadPool.QueueUserWorkItem(CalculateAndPushNotifOnThread);
    }

    private static void CalculateAndPushNotifOnThread(System.Object state)
    {
        // A run that starts while another is still pending returns without rescheduling anything.
        if (_alreadyNotifying)
            return;

        _alreadyNotifying = true;

        // First we cancel all notifications
        CancelNotificationsThread();

        // Then we push new notifications
        _currentIdTmp = 0;
        
        if (PushAllowed)
        {
            PushDailyLootBoxNotification();
        }
        // SetCurentId runs on the main thread and also ends the guard set above.
        MainThread.Call(SetCurentId);    
    }

    private static void PushDailyLootBoxNotification()
    {
        var DailyLootTime = _dailyLootTime;
        // With no stored time the default is now, so nothing is pushed. A stored future time
        // schedules the reminder that many seconds ahead.
        var secondsLeft = (DateTime.Parse(DailyLootTime) - DateTime.Now).TotalSeconds;
        if (secondsLeft > 0)
        {
            Debug.LogError("PUSH MYSTERY BOX");
            DailyLootBox((long)secondsLeft);
        }


        var c = LocalSaveData.instance.AsteroidRemainingCount;
        var w = PlanetTools.WaveFromMeter((int) _bestRun) + 1;

        // With no asteroids left the id is always 0 and Daily1 is sent; otherwise the pick made on
        // the main thread, 0, 1 or 2, chooses Daily1, Daily2 or Daily3.
        var id = c <= 0 ? 0 : _dailyPick;

        if (id > 1)
        {
            Daily3(TwoDaysSecondsDuration, c, w);
            return;
        }
        
        if (id > 0)
        {
            Daily2(TwoDaysSecondsDuration, c, w);
            return;
        }
        
        Daily1(TwoDaysSecondsDuration);

    }

    public static void SetCurentId()
    {
        CurrentId = _currentIdTmp;
        _alreadyNotifying = false;
    }


    public static void CancelNotifications()
    {
        LocalNotification.DeleteAllNotifications();
        // Keeps the old count in _maxId so a later cancel loop still covers those ids, then resets
        // the stored count.
        _maxId = CurrentId;
        CurrentId = 0;
    }

    private static int _maxId;

    private static void CancelNotificationsThread()
    {
        // The bound is inclusive: after two sends CurrentId is 2, and ids 0 to 2 are cancelled.
        for (int i = 0; i <= _maxId; i++)
        {
            LocalNotification.CancelNotification(i);
        }
    }
}
