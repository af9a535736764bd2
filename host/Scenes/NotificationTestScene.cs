using UnityEngine;
using UnityEngine.UI;
using UnityStandIn;
using static Host.Assets.LevelAssets;

namespace Host.Scenes
{
    /// <summary>
    /// The developers' test scene of the Android plugins: a status text and three buttons that ask
    /// for the audio permission, push the notifications and cancel them
    /// (PermissionGranterAndNotificationTest). No script loads it; it is opened on its own.
    /// </summary>
    public static class NotificationTestScene
    {
        public const string Name = "PermissionGranterAndNotificationTest";

        public static void Register()
        {
            Engine.RegisterScene(Name, Build);
        }

        static void Build()
        {
            GameObject go = LevelComponentScene.NewCanvas("PermissionGranterAndNotificationTest");
            var test = Add<PermissionGranterAndNotificationTest>(go, t => t.StatusText = Host.Build.Child<Text>("StatusText", go.transform));
            Button("GrantAudioPermission", go.transform, test.GrantAudioPermission);
            Button("PushNotif", go.transform, test.PushNotif);
            Button("CancelNotif", go.transform, test.CancelNotif);
            LevelComponentScene.OnUILayer(test);
            Host.Build.Events();
        }
    }
}
