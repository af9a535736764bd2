/*
 * Schedules and cancels local notifications through a static Android Java plugin class, with fixed
 * icons, accent colour and light colour. Each send first checks a global switch on
 * NotificationManager. It then ANDs the caller's sound and vibration flags with the user's
 * settings, so a caller can turn them off but never force them on. Delays are given in seconds and
 * sent to the plugin as milliseconds.
 */
using System;
using UnityEngine;
using SA.IOSNative.UserNotifications;
using SA.Common.Models;

internal class LocalNotification
{
    private const string FullClassName = "com.pelnerix.android.plugin.LocalNotification";
	private const string MainActivityClassName = "com.unity3d.player.UnityPlayerActivity";
	private const string AndroidSmallIcon = "ic_stat_88";						
    private const string AndroidBigIcon = "app_icon";
    /// <summary>
    /// Both colours are packed below into one int, with alpha in the top byte followed by red,
    /// green and blue.
    /// </summary>
    private static readonly Color32 AndroidBgColor = new Color32(48, 211, 222, 255);
    private static readonly Color32 AndroidLightColor = new Color32(128, 0, 255, 255);

    private static NotificationRequest notification;

    public static void SendNotification(int id, TimeSpan delay, string title, string message)
    {
        // TotalSeconds is truncated, so a delay of 90.7 s becomes 90 and is sent as 90000 ms;
        // sound, vibration and lights are all requested.
        SendNotification(id, (int)delay.TotalSeconds, title, message, true,true,true);
    }

    public static void SendNotification(int id, long delay,	string title, string message, bool sound = true, bool vibrate = true, bool lights = true)
    {
        // Runs before the permission check, so a pending notification with this id is removed even
        // when pushes are not allowed.
        CancelNotification(id);

        if (NotificationManager.PushAllowed)
        {
            // Override parameters
            vibrate &= NotificationManager.PushVibrationEnable;
            sound &= NotificationManager.PushSoundEnable;

            var pluginClass = new AndroidJavaClass(FullClassName);
            // The message is passed twice, filling two argument slots of the plugin call.
            pluginClass.CallStatic("SetNotification", id, delay * 1000, title, message,
                message, (sound ? 1 : 0), (vibrate ? 1 : 0), (lights ? 1 : 0),
                AndroidBigIcon, AndroidSmallIcon,
                AndroidBgColor.a<<24 | AndroidBgColor.r<<16 | AndroidBgColor.g<<8 | AndroidBgColor.b,
                AndroidLightColor.a <<24 | AndroidLightColor.r<<16 | AndroidLightColor.g<<8 | AndroidLightColor.b,
                MainActivityClassName);
        }
    }

    private static void SendNotificationIOS(int id, TimeSpan delay, string title, string message)
    {
        bool iosEnabled = NotificationManager.NotificationEnabled;
    }

    private static void SendAsyncNotification(object state)
    {
        NotificationCenter.AddNotificationRequest(notification, (Result r) =>
        {
            if (!r.IsSucceeded)
            {
                Debug.LogError("Can't push Notification : " + r.Error.Message);
            }
        });
    }

    public static void SendRepeatingNotification(int id, long delay,long timeout,string title, string message, bool sound = true, bool vibrate = true, bool lights = true)
    {
        if (NotificationManager.NotificationEnabled)
        {
            // Override parameters
            vibrate &= NotificationManager.VibrationEnabled;
            sound &= NotificationManager.SoundEnabled;

            var pluginClass = new AndroidJavaClass(FullClassName);
            // No cancel comes before this call, and the gate uses NotificationEnabled,
            // VibrationEnabled and SoundEnabled; timeout is converted from seconds to milliseconds
            // like delay.
            pluginClass.CallStatic("SetRepeatingNotification",
                id, delay * 1000, title, message,
                message, timeout * 1000, (sound ? 1 : 0), (vibrate ? 1 : 0),
                (lights ? 1 : 0), AndroidBigIcon, AndroidSmallIcon,
                AndroidBgColor.a<<24 | AndroidBgColor.r<<16 | AndroidBgColor.g<<8 | AndroidBgColor.b,
                AndroidLightColor.a <<24 | AndroidLightColor.r<<16 | AndroidLightColor.g<<8 | AndroidLightColor.b,
                MainActivityClassName);
        }
    }

    public static void CancelNotification(int id)
    {
        var pluginClass = new AndroidJavaClass(FullClassName);
        pluginClass.CallStatic("CancelNotification", id);
    }

    public static void DeleteAllNotifications()
    {
        var pluginClass = new AndroidJavaClass(FullClassName);
        // Asks the plugin to cancel all its notifications rather than a single id.
        pluginClass.CallStatic("CancelAll");
    }
}
