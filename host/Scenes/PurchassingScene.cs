using UnityEngine;
using UnityEngine.UI;
using UnityStandIn;

namespace Host.Scenes
{
    /// <summary>
    /// The "Purchassing" overlay that Purchaser loads additively while the store handles a purchase
    /// or a restore, and unloads when the store answers: a screen canvas with the waiting text and
    /// its animated dots (ShopPurchasePopup).
    /// </summary>
    public static class PurchassingScene
    {
        public const string Name = "Purchassing";

        public static void Register()
        {
            Engine.RegisterScene(Name, Build);
        }

        static void Build()
        {
            GameObject go = LevelComponentScene.NewCanvas("PurchassingCanvas");
            Host.Build.Child<Image>("Fader", go.transform);
            Host.Build.Add<ShopPurchasePopup>(go);
            LevelComponentScene.OnUILayer(go.transform);
        }
    }
}
