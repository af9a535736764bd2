using UnityEngine;
using UnityEngine.UI;
using static Host.Assets.LevelAssets;

namespace Host.Scenes
{
    /// <summary>
    /// The LevelComponent rig's share button: FacebookButton on the start menu's FBButton, and the
    /// CameraRenderMethod on the main camera that hands it the next rendered frame as its screenshot.
    /// </summary>
    public static class SocialWiring
    {
        public static FacebookButton FacebookShare(CameraRoot rig)
        {
            var render = Build.Add<CameraRenderMethod>(rig.mainCamera.gameObject);
            GameObject go = rig.SplashCanvas.transform.Find("StartPanel/FBButton").gameObject;
            Button button = ButtonOn(go, null);
            Build.Add<Image>(go);
            var share = Add<FacebookButton>(go, b =>
            {
                b.CameraRenderTools = render;
                b.button = button;
                b.TweenTarget = go;
            });
            button.onClick.AddListener(share.OnClic);
            return share;
        }
    }
}
