using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityStandIn;

namespace Host.Assets
{
    /// <summary>
    /// The Resources prefabs that every scene reaches through a singleton: the loading screen, the
    /// music controller and the session's local data.
    /// </summary>
    public static class CommonAssets
    {
        /// <summary>Tips shown by the loading screen (translation keys), one picture each.</summary>
        public static readonly string[] LoadingTips = { "LOADING_TIP_01", "LOADING_TIP_02", "LOADING_TIP_03" };

        public static void Register()
        {
            Engine.RegisterResource("Scene/LoadingScene", () => Build.Prefab<LoadingScene>("LoadingScene", LoadingScreen, true).gameObject);
            Engine.RegisterResource("Audio/AudioManager", () => Build.Prefab<AudioControler>("AudioManager").gameObject);
            Engine.RegisterResource("LocalData/LocalSaveData", () => Build.Prefab<LocalSaveData>("LocalSaveData").gameObject);
        }

        static void LoadingScreen(LoadingScene loading)
        {
            int layer = LayerMask.NameToLayer("LoadingScene");
            loading.gameObject.AddComponent<Canvas>();
            loading.Group = Build.Child<CanvasGroup>("Group", loading);
            loading.Illu = Build.Child<Image>("Illu", loading.Group);
            loading.Label = Build.Child<Text>("Label", loading.Group);
            loading.Desc = Build.Child<TranslatedText>("Desc", loading.Group);
            loading.LoadIndicator = Build.Obj("LoadIndicator", loading.Group.transform);
            loading.Datas = new List<LoadingData>();
            foreach (string tip in LoadingTips)
                loading.Datas.Add(new LoadingData { Illu = Build.Blank, Description = tip });
            LevelAssets.SetLayer(loading.gameObject, layer);
            Build.Hit(loading.Illu, new Rect(0, 0, Screen.width, Screen.height));
        }
    }
}
