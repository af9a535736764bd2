/*
 * Shows the game's ads through Unity Ads. Interstitials (pause, game over and challenge screens)
 * are paced by play time: one shows only once RunTimeBetweenInterstitials seconds of runs were
 * reported through OnRunFinished since the last one, and never once ad removal was bought.
 * A rewarded video calls onSuccess when watched to the end, onCancel when skipped and onError when
 * it failed or none was ready. Created on first use and kept across scenes, so callers always find it.
 */
using System;
using UnityEngine;
using UnityEngine.Advertisements;

public class AdManager : MonoBehaviour
{
    public const string GameId = "YOUR_UNITY_ADS_GAME_ID";
    private const string InterstitialPlacement = "video";
    private const string RewardedPlacement = "rewardedVideo";

    private static AdManager m_instance;

    public static AdManager Instance
    {
        get
        {
            if (m_instance == null)
            {
                GameObject go = new GameObject("AdManager");
                DontDestroyOnLoad(go);
                m_instance = go.AddComponent<AdManager>();
            }
            return m_instance;
        }
    }

    public float RunTimeBetweenInterstitials = 120.0f;

    private float m_runTimeSinceInterstitial;

    private void Awake()
    {
        if (!Advertisement.isInitialized)
        {
            Advertisement.Initialize(GameId);
        }
    }

    public void ShowInterstitial(Action onClosed)
    {
        if (PurchaseSaver.HasAdCleaner()
            || m_runTimeSinceInterstitial < RunTimeBetweenInterstitials
            || !Advertisement.IsReady(InterstitialPlacement))
        {
            if (onClosed != null)
                onClosed();
            return;
        }

        m_runTimeSinceInterstitial = 0;

        ShowOptions options = new ShowOptions();
        options.resultCallback = result =>
        {
            if (onClosed != null)
                onClosed();
        };
        Advertisement.Show(InterstitialPlacement, options);
    }

    public void ShowRewardedVideo(Action onSuccess, Action onCancel, Action onError)
    {
        if (!Advertisement.IsReady(RewardedPlacement))
        {
            if (onError != null)
                onError();
            return;
        }

        ShowOptions options = new ShowOptions();
        options.resultCallback = result =>
        {
            switch (result)
            {
                case ShowResult.Finished:
                    if (onSuccess != null)
                        onSuccess();
                    break;
                case ShowResult.Skipped:
                    if (onCancel != null)
                        onCancel();
                    break;
                case ShowResult.Failed:
                    if (onError != null)
                        onError();
                    break;
            }
        };
        Advertisement.Show(RewardedPlacement, options);
    }

    public bool IsAdAvailable()
    {
        return Advertisement.IsReady(RewardedPlacement);
    }

    public void OnRunFinished(float runSeconds)
    {
        m_runTimeSinceInterstitial += runSeconds;
    }
}
