// The stand-in's own SDK side (not a Unity or vendor API): what the SDK stand-ins in this folder keep
// (sounds, analytics, ads, Java plugin calls, Facebook, social, store, notifications), the store's
// paid switch for tests, Reset for Engine.Reset, and a small runner that answers "network" calls
// (store, time check) a couple of frames later, as the real services answer asynchronously.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace UnityStandIn
{
    /// <summary>One FMOD call: PlayOneShot, Create, Start, Stop, Release, SetParameter, MuteAllEvents (Value 1 or 0).</summary>
    public sealed record SoundCall(int Instance, string Action, string Path, string Parameter = null, float Value = 0f,
        string StopMode = null, Vector3 Position = default)
    {
        public override string ToString() => Action switch
        {
            "SetParameter" => $"{Action} #{Instance} {Path} {Parameter}={Value}",
            "Stop" => $"{Action} #{Instance} {Path} ({StopMode})",
            "PlayOneShot" => $"{Action} {Path}",
            "MuteAllEvents" => $"{Action} {Value != 0f}",
            _ => $"{Action} #{Instance} {Path}",
        };
    }

    /// <summary>One Analytics.CustomEvent: its name and a copy of its parameters.</summary>
    public sealed record AnalyticsEvent(string Name, IReadOnlyDictionary<string, object> Data);

    /// <summary>One ad shown (Kind "video" or "banner"; banner hides are logged with Kind "banner-hide").</summary>
    public sealed record AdShown(string Kind, string PlacementId, string Result);

    /// <summary>One call into a Java plugin (AndroidJavaObject/AndroidJavaClass): class, method, arguments.</summary>
    public sealed record JavaCall(string ClassName, string Method, object[] Args)
    {
        public override string ToString() => $"{ClassName}.{Method}({string.Join(", ", Array.ConvertAll(Args ?? Array.Empty<object>(), a => a?.ToString() ?? "null"))})";
    }

    /// <summary>One FB.API call.</summary>
    public sealed record FacebookGraphCall(string Query, Facebook.Unity.HttpMethod Method, WWWForm Form);

    /// <summary>One FB.LogAppEvent call, with a copy of its parameters.</summary>
    public sealed record FacebookAppEvent(string Name, float? ValueToSum, IReadOnlyDictionary<string, object> Parameters);

    /// <summary>One Social.ReportScore call.</summary>
    public sealed record ReportedScore(string Board, long Score);

    /// <summary>One IStoreController.InitiatePurchase: which product and whether the store took the payment.</summary>
    public sealed record PurchaseAttempt(string ProductId, bool Paid);

    public static class SdkHost
    {
        /// <summary>
        /// Off (the default): every purchase is answered unpaid through IStoreListener.OnPurchaseFailed.
        /// On: InitiatePurchase answers through IStoreListener.ProcessPurchase. Only tests set it; Reset clears it.
        /// </summary>
        public static bool StorePays;

        /// <summary>
        /// On (the default): the local ad network has an ad for every placement. Off: it has none to show
        /// (Advertisement.IsReady is false), as when the network has no fill. Only tests set it; Reset turns it on.
        /// </summary>
        public static bool AdsFilled = true;

        // FMOD
        public static readonly List<SoundCall> Sounds = new List<SoundCall>();
        /// <summary>Paths of the FMOD event instances started and not stopped since.</summary>
        public static IReadOnlyList<string> PlayingSounds => FMOD.Studio.EventInstance.PlayingPaths();
        /// <summary>Whether RuntimeManager.MuteAllEvents(true) is in force.</summary>
        public static bool SoundMuted => FMODUnity.RuntimeManager.s_Muted;
        // Analytics
        public static readonly List<AnalyticsEvent> AnalyticsEvents = new List<AnalyticsEvent>();
        // Advertisements
        public static readonly List<AdShown> Ads = new List<AdShown>();
        public static bool BannerShowing => UnityEngine.Advertisements.Advertisement.Banner.isShowing;
        // Android Java plugins
        public static readonly List<JavaCall> JavaCalls = new List<JavaCall>();
        // Facebook
        public static readonly List<FacebookGraphCall> FacebookGraphCalls = new List<FacebookGraphCall>();
        public static readonly List<FacebookAppEvent> FacebookAppEvents = new List<FacebookAppEvent>();
        public static int FacebookActivations;
        // Social
        public static IReadOnlyDictionary<string, double> Achievements => Social.s_Achievements;
        public static readonly List<ReportedScore> Scores = new List<ReportedScore>();
        /// <summary>Platform screens opened: "achievements", "leaderboard".</summary>
        public static readonly List<string> SocialScreens = new List<string>();
        // Unity IAP
        public static readonly List<PurchaseAttempt> Purchases = new List<PurchaseAttempt>();
        // Stan's Assets notifications
        public static readonly List<SA.IOSNative.UserNotifications.NotificationRequest> NotificationRequests =
            new List<SA.IOSNative.UserNotifications.NotificationRequest>();

        /// <summary>Forgets every SDK's state (called by Engine.Reset): logs, sign-ins, store, pending answers.</summary>
        public static void Reset()
        {
            StorePays = false;
            AdsFilled = true;
            Sounds.Clear();
            FMOD.Studio.EventInstance.ResetAll();
            FMODUnity.RuntimeManager.s_Muted = false;
            AnalyticsEvents.Clear();
            Ads.Clear();
            UnityEngine.Advertisements.Advertisement.ResetState();
            JavaCalls.Clear();
            FacebookGraphCalls.Clear();
            FacebookAppEvents.Clear();
            FacebookActivations = 0;
            Facebook.Unity.FB.ResetState();
            Social.ResetState();
            Scores.Clear();
            SocialScreens.Clear();
            Purchases.Clear();
            NotificationRequests.Clear();
            CodeStage.AntiCheat.Detectors.TimeCheatingDetector.ResetState();
            SdkRunner.ResetState();
        }
    }

    /// <summary>
    /// Delivers SDK answers that real services give asynchronously. An answer posted now runs in an Update
    /// at least one whole frame later, so that scene loads asked just before the call (e.g. the store's
    /// "Purchassing" overlay) are applied before the answer arrives. Lives on a hidden persistent object.
    /// </summary>
    internal sealed class SdkRunner : MonoBehaviour
    {
        static SdkRunner s_Runner;
        static readonly List<(long due, Action action)> s_Pending = new List<(long, Action)>();
        static long s_Updates;

        internal static void Post(Action action)
        {
            if (s_Runner == null)
            {
                var go = new GameObject("SdkRunner");
                DontDestroyOnLoad(go);
                s_Runner = go.AddComponent<SdkRunner>();
            }
            s_Pending.Add((s_Updates + 2, action));
        }

        internal static void ResetState()
        {
            s_Pending.Clear();
            s_Runner = null;
        }

        void Update()
        {
            if (s_Runner != this) return;
            s_Updates++;
            var due = s_Pending.FindAll(p => p.due <= s_Updates);
            s_Pending.RemoveAll(p => p.due <= s_Updates);
            foreach (var p in due) p.action();
        }
    }
}
