/*
 * Shows and hides the banner ad; no banner shows once ad removal was bought. The callers always
 * pass false to both: HideBanner hands it to Unity Ads as "destroy the banner", ShowBanner does not
 * use it.
 */
using UnityEngine.Advertisements;

public static class ADHelper
{
    private const string BannerPlacement = "banner";

    public static void ShowBanner(bool b)
    {
        if (PurchaseSaver.HasAdCleaner())
            return;

        if (!Advertisement.isInitialized)
            Advertisement.Initialize(AdManager.GameId);

        Advertisement.Banner.Show(BannerPlacement);
    }

    public static void HideBanner(bool destroy)
    {
        Advertisement.Banner.Hide(destroy);
    }
}
