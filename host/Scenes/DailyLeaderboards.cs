using UnityEngine;
using static Host.Assets.LevelAssets;

namespace Host.Scenes
{
    /// <summary>
    /// The daily challenge's leaderboards panel of the LevelComponent scene (DailyLeaderboardsPanel):
    /// the scores text, the Friends and World buttons and a close button. No script opens it or
    /// calls its Initialise; it stands closed beside the other canvases.
    /// </summary>
    public static class DailyLeaderboards
    {
        public static DailyLeaderboardsPanel Panel()
        {
            GameObject go = LevelComponentScene.NewCanvas("DailyLeaderboardsPanel");
            var panel = Build.Add<DailyLeaderboardsPanel>(go);
            ButtonOn(panel.FriendsButton.gameObject, panel.ClicFriends);
            ButtonOn(panel.WorldButton.gameObject, panel.ClicWorld);
            Button("CloseLeaderboards", go.transform, panel.Close);
            go.SetActive(false);
            return LevelComponentScene.OnUILayer(panel);
        }
    }
}
