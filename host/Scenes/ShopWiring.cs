using UnityEngine;
using UnityEngine.UI;
using static Host.Assets.LevelAssets;

namespace Host.Scenes
{
    /// <summary>
    /// The inspector wiring of the shop and the skin panel that ShopCanvases leaves out: the
    /// restore-purchase button of the shop, the listeners of the skin and eye cells and of the two
    /// skin-panel tabs, and the start menu's skin button (SkinOpenButton).
    /// </summary>
    public static class ShopWiring
    {
        /// <summary>The shop's restore button (RestorePurchase removes it on Awake, as written).</summary>
        public static void Shop(ShopRoot shop)
        {
            var restore = Build.Child<RestorePurchase>("RestorePurchaseButton", shop.Root.transform, true);
            ButtonOn(restore.gameObject, restore.OnClic);
        }

        /// <summary>
        /// The cells' press (a persistent call with the argument false, which Instantiate carries
        /// over to each copied cell) and the tabs' second call telling the recap which list is shown.
        /// </summary>
        public static void SkinPanel(SkinPanel skins)
        {
            ButtonOn(skins.SkinPanelView.ViewPrefab.gameObject, skins.SkinPanelView.ViewPrefab.Press);
            ButtonOn(skins.EyePanelView.ViewPrefab.gameObject, skins.EyePanelView.ViewPrefab.Press);
            skins.TabRoot.transform.Find("SkinTab").GetComponent<Button>().onClick.AddListener(skins.RecapView.OnSkinSelected);
            skins.TabRoot.transform.Find("EyeTab").GetComponent<Button>().onClick.AddListener(skins.RecapView.OnEyeSelect);
        }

        /// <summary>
        /// The start menu's skin button: the pressable part (destroyed before the second bot), its
        /// badge, and the completion text that the skin panel fills.
        /// </summary>
        public static SkinOpenButton SkinButton(Transform startPanel, SkinPanel skins)
        {
            var opener = Child<SkinOpenButton>("SkinOpen", startPanel, o =>
            {
                o.Panel = skins;
                o.DestroyTarget = o.Visual = Build.Obj("SkinButton", o.transform, true);
            }, true);
            ButtonOn(opener.DestroyTarget, opener.OnClic);
            Build.Add<Image>(opener.DestroyTarget);
            skins.CompletionText = opener.CompletionText;
            return LevelComponentScene.OnUILayer(opener);
        }

        // A press on a cell as the inspector sets it: OnClic(false). As extension methods the calls
        // are bound to the cell itself, so a copied cell's button calls the copy.
        static void Press(this SkinUIView cell) => cell.OnClic(false);

        static void Press(this EyeUIView cell) => cell.OnClic(false);
    }
}
