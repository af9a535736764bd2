using UnityEngine;
using UnityStandIn;

namespace Host.Scenes
{
    /// <summary>
    /// Build index 0: InitialSettings, and the services that keep themselves across scenes
    /// (Purchaser, SocialManager, FacebookHandler, MainThread).
    /// </summary>
    public static class BootScene
    {
        public static void Register()
        {
            Engine.RegisterScene(Game.BootScene, Build);
        }

        static void Build()
        {
            Host.Build.Add<InitialSettings>(Host.Build.Obj("InitialSettings"));
            Host.Build.Add<Purchaser>(Host.Build.Obj("Purchaser"));
            Host.Build.Add<SocialManager>(Host.Build.Obj("SocialManager"));
            Host.Build.Add<FacebookHandler>(Host.Build.Obj("FacebookHandler"));
            Host.Build.Add<MainThread>(Host.Build.Obj("MainThread"));
            Host.Build.Events();
        }
    }
}
