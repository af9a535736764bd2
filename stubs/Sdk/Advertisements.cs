// Stand-in for Unity Ads (namespace UnityEngine.Advertisements), the calls the game's ad manager makes:
// once initialised, every placement is ready (unless a test switches UnityStandIn.SdkHost.AdsFilled off);
// an ad (interstitial or rewarded video) shows at once and reports that it was watched to the end
// (ShowResult.Finished); a banner shows and hides. Every ad shown is printed and kept in
// UnityStandIn.SdkHost.Ads.
using System;
using UnityStandIn;

namespace UnityEngine.Advertisements
{
    public enum ShowResult
    {
        Failed,
        Skipped,
        Finished,
    }

    public class ShowOptions
    {
        /// <summary>Called with the outcome when the ad closes.</summary>
        public Action<ShowResult> resultCallback { get; set; }
    }

    public static class Advertisement
    {
        public static bool isInitialized { get; private set; }

        public static void Initialize(string gameId, bool testMode = false)
        {
            isInitialized = true;
            Debug.Log($"[Ads] Initialize {gameId}{(testMode ? " (test mode)" : "")}");
        }

        /// <summary>Once initialised, the local ad network has an ad for every placement (unless SdkHost.AdsFilled is off).</summary>
        public static bool IsReady(string placementId) => isInitialized && SdkHost.AdsFilled;

        public static void Show(string placementId, ShowOptions showOptions)
        {
            ShowResult result = IsReady(placementId) ? ShowResult.Finished : ShowResult.Failed;
            SdkHost.Ads.Add(new AdShown("video", placementId, result.ToString()));
            Debug.Log($"[Ads] Show {placementId}: " + (result == ShowResult.Finished ? "watched to the end" : "failed, no ad ready"));
            showOptions?.resultCallback?.Invoke(result);
        }

        public static class Banner
        {
            public static bool isShowing { get; private set; }

            public static void Show(string placementId)
            {
                if (!isInitialized)
                {
                    Debug.LogWarning($"[Ads] Banner {placementId} not shown: not initialised");
                    return;
                }
                isShowing = true;
                SdkHost.Ads.Add(new AdShown("banner", placementId, "Shown"));
                Debug.Log($"[Ads] Banner show {placementId}");
            }

            public static void Hide(bool destroy = false)
            {
                if (!isShowing) return;
                isShowing = false;
                SdkHost.Ads.Add(new AdShown("banner-hide", null, "Hidden"));
                Debug.Log("[Ads] Banner hide");
            }

            internal static void ResetState() => isShowing = false;
        }

        internal static void ResetState()
        {
            isInitialized = false;
            Banner.ResetState();
        }
    }
}
