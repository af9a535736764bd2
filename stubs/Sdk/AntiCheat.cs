// Stand-in for the Anti-Cheat Toolkit (namespaces CodeStage.AntiCheat.ObscuredTypes and
// CodeStage.AntiCheat.Detectors): ObscuredPrefs stores plainly through UnityEngine.PlayerPrefs (the
// obscuring is not rebuilt; DeleteAll clears all prefs); TimeCheatingDetector compares the clock the game
// reads with this machine's steady clock and answers a couple of frames later, as the real one answers
// after its network round trip.
using System;
using System.Diagnostics;
using UnityEngine;
using UnityStandIn;
using Debug = UnityEngine.Debug;

namespace CodeStage.AntiCheat.ObscuredTypes
{
    public static class ObscuredPrefs
    {
        public static void SetInt(string key, int value) => PlayerPrefs.SetInt(key, value);
        public static int GetInt(string key) => GetInt(key, 0);
        public static int GetInt(string key, int defaultValue) => PlayerPrefs.GetInt(key, defaultValue);

        public static void SetFloat(string key, float value) => PlayerPrefs.SetFloat(key, value);
        public static float GetFloat(string key) => GetFloat(key, 0f);
        public static float GetFloat(string key, float defaultValue) => PlayerPrefs.GetFloat(key, defaultValue);

        public static void SetString(string key, string value) => PlayerPrefs.SetString(key, value);
        public static string GetString(string key) => GetString(key, string.Empty);
        public static string GetString(string key, string defaultValue) => PlayerPrefs.GetString(key, defaultValue);

        // PlayerPrefs has no bool: a bool is kept as the int 1 or 0 under its key.
        public static void SetBool(string key, bool value) => PlayerPrefs.SetInt(key, value ? 1 : 0);
        public static bool GetBool(string key) => GetBool(key, false);
        public static bool GetBool(string key, bool defaultValue) =>
            PlayerPrefs.HasKey(key) ? PlayerPrefs.GetInt(key, defaultValue ? 1 : 0) != 0 : defaultValue;

        public static bool HasKey(string key) => PlayerPrefs.HasKey(key);
        public static void DeleteKey(string key) => PlayerPrefs.DeleteKey(key);
        public static void DeleteAll() => PlayerPrefs.DeleteAll();
    }
}

namespace CodeStage.AntiCheat.Detectors
{
    public abstract class ActDetectorBase : MonoBehaviour
    {
    }

    /// <summary>
    /// The game's clock is the wall clock it reads (DateTime.Now / DateTime.UtcNow), which a player can set.
    /// This machine's steady clock (Stopwatch) cannot be set. Both are read once when this type is first
    /// used; a check reads both again, and if the wall clock has moved more than MaxDriftSeconds away from
    /// the steady clock's elapsed time, the wall clock was changed: the check answers true (cheating).
    /// Callers read the answer as "cheating"; their error callbacks also count as cheating.
    /// </summary>
    public class TimeCheatingDetector : ActDetectorBase
    {
        const double MaxDriftSeconds = 60.0;

        static readonly DateTime s_WallAtStart = DateTime.UtcNow;
        static readonly long s_SteadyAtStart = Stopwatch.GetTimestamp();

        static TimeCheatingDetector s_Instance;

        /// <summary>The detector in the loaded scenes; one is made (and kept across scenes) when none exists.</summary>
        public static TimeCheatingDetector Instance
        {
            get
            {
                if (s_Instance == null)
                {
                    var go = new GameObject("TimeCheatingDetector");
                    s_Instance = go.AddComponent<TimeCheatingDetector>();
                }
                return s_Instance;
            }
        }

        /// <summary>True from ForceCheck until its answer is delivered.</summary>
        public bool IsCheckingForCheat { get; private set; }

        void Awake()
        {
            if (s_Instance != null && s_Instance != this)
            {
                Destroy(this);
                return;
            }
            s_Instance = this;
            DontDestroyOnLoad(gameObject);
        }

        public void ForceCheck(Action<bool> callback, Action errorCallback)
        {
            if (IsCheckingForCheat)
            {
                Debug.LogWarning("[ACTk] TimeCheatingDetector: a check is already running");
                return;
            }
            IsCheckingForCheat = true;
            SdkRunner.Post(() =>
            {
                bool cheating = WallClockMoved(out double drift);
                Debug.Log($"[ACTk] TimeCheatingDetector: wall clock {(drift >= 0 ? "+" : "")}{drift:0.###} s from the steady clock, cheating = {cheating}");
                IsCheckingForCheat = false;
                if (callback != null) callback(cheating);
            });
        }

        static bool WallClockMoved(out double driftSeconds)
        {
            double steadyElapsed = (Stopwatch.GetTimestamp() - s_SteadyAtStart) / (double)Stopwatch.Frequency;
            double wallElapsed = (DateTime.UtcNow - s_WallAtStart).TotalSeconds;
            driftSeconds = wallElapsed - steadyElapsed;
            return Math.Abs(driftSeconds) > MaxDriftSeconds;
        }

        internal static void ResetState()
        {
            if (s_Instance is not null) s_Instance.IsCheckingForCheat = false;
            s_Instance = null;
        }
    }
}
