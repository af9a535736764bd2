using UnityEngine;
using UnityStandIn;

namespace Host.Scenes
{
    /// <summary>The title screen: the animated logo over a parallax that the gyro moves.</summary>
    public static class SplashScene
    {
        public const string Name = "SplashScreen";

        public static void Register()
        {
            Engine.RegisterScene(Name, Build);
        }

        static void Build()
        {
            GameObject root = Host.Build.Obj("SplashScreen");
            root.AddComponent<Animator>();
            var splash = Host.Build.Add<CosmobotSplashScreen>(root);
            splash.Animator = root.GetComponent<Animator>();
            Host.Build.Events();
        }
    }
}
