using System.Collections.Generic;
using UnityEngine;
using UnityStandIn;
using static Host.Assets.LevelAssets;

namespace Host.Scenes
{
    /// <summary>
    /// The "RateUs" pop-up scene, loaded additively over the game: a screen canvas with the fader,
    /// the panel and its accept and refuse buttons, the pointing hand and the shurikens that
    /// the rate-us pop-up animates. GameOverView.RatePopup loads it at a game over; the pop-up unloads
    /// it itself.
    /// </summary>
    public static class RateUsScene
    {
        public const string Name = "RateUs";
        public const int Shurikens = 3;

        public static void Register()
        {
            Engine.RegisterScene(Name, Build);
        }

        static void Build()
        {
            GameObject go = LevelComponentScene.NewCanvas("RateUsCanvas");
            var popup = Add<CosmoRateUsPopup>(go, p =>
            {
                p.Panel = Host.Build.Obj("Panel", go.transform);
                p.Hand = Host.Build.Obj("Hand", p.Panel.transform);
                p.Shurikens = new List<GameObject>();
                for (int i = 0; i < Shurikens; i++)
                    p.Shurikens.Add(Host.Build.Obj("Shuriken" + i, p.Panel.transform));
            });
            Button("RateAcceptButton", popup.Panel.transform, popup.RateAccept);
            Button("RateCancelButton", popup.Panel.transform, popup.RateCanceled);
            LevelComponentScene.OnUILayer(popup);
        }
    }
}
