using UnityEngine;
using UnityEngine.UI;
using Host.Assets;
using static Host.Assets.LevelAssets;
using static Host.Scenes.LevelComponentScene;

namespace Host.Scenes
{
    /// <summary>
    /// The shop and the skin panel of the LevelComponent scene. The shop has one tab per page, each
    /// page a list of upgrade buttons (one per upgrade table of PlayerStatistique), and the purchase
    /// panel with the buy button; the skin panel lists every skin and every eye expression.
    /// </summary>
    public static class ShopCanvases
    {
        /// <summary>
        /// The shop pages, in tab order. ShopRoot.OpenShop points at page 0's button 2 (start jump)
        /// and button 3 (fuel tanker, the first upgrade to buy). The last tab (object "Button (3)",
        /// real-money offers) is hidden by ShopTabRoot.
        /// </summary>
        public static readonly (ShopPageType page, string title, UpgradeButtonType[] upgrades)[] Pages =
        {
            (ShopPageType.ATELIER, "SHOP_ATELIER", new[]
            {
                UpgradeButtonType.REACTOR, UpgradeButtonType.BOTTLE, UpgradeButtonType.STARTJUMP, UpgradeButtonType.FUEL_TANKER,
                UpgradeButtonType.REACTOR_AMPLI, UpgradeButtonType.FUEL_START, UpgradeButtonType.FUEL_AMPLI, UpgradeButtonType.PUNCHING_LEVEL,
            }),
            (ShopPageType.POWERUP, "SHOP_POWERUP", new[]
            {
                UpgradeButtonType.MAGNETOR, UpgradeButtonType.DESTRUCTOR, UpgradeButtonType.PROPULSOR,
                UpgradeButtonType.METEOR, UpgradeButtonType.ESQUIVATOR,
            }),
            (ShopPageType.MYSTERYBOX, "SHOP_MYSTERYBOX", new[]
            {
                UpgradeButtonType.BONUS_CASH, UpgradeButtonType.BONUS_DRINK, UpgradeButtonType.BONUS_REVIVE,
                UpgradeButtonType.BONUS_SHIELD, UpgradeButtonType.BONUS_FUEL,
            }),
        };

        /// <summary>The real-money offers of the last page.</summary>
        public static readonly (UpgradeButtonRealCurrencyType type, string product)[] Offers =
        {
            (UpgradeButtonRealCurrencyType.RM_AD_CLEANER, Purchaser.s_adCleaner),
            (UpgradeButtonRealCurrencyType.GOLD_MULTIPLIER, Purchaser.s_goldMultiplier),
            (UpgradeButtonRealCurrencyType.MEGA_LOOTBOX, Purchaser.s_turboLootbox),
            (UpgradeButtonRealCurrencyType.STARTER_PACK, Purchaser.s_starterPack),
        };

        /// <summary>The shop (CameraRoot.ShopRoot), closed until OpenShop.</summary>
        public static ShopRoot Shop()
        {
            GameObject go = NewCanvas("Shop");
            var shop = Add<ShopRoot>(go, s =>
            {
                s.Root = Build.Obj("Root", go.transform);
                s.TabRoot = Build.Child<ShopTabRoot>("TabRoot", s.Root.transform, true);
                s.PurchaseRoot = Build.Child<PurchaseRoot>("PurchaseRoot", s.Root.transform, true);
                s.PanelRoot = Child<ShopPanelRoot>("PanelRoot", s.Root.transform, p => p.PurchaseRoot = s.PurchaseRoot, true);
                s.GoldView = Build.Child<GoldUIView>("GoldView", s.Root.transform, true);
            });

            ItemConsumeUI consume = ConsumeUI(go.transform);
            shop.BuyButton = shop.PurchaseRoot.BuyButton = Child<BuyButton>("BuyButton", shop.PurchaseRoot.transform, b => b.ConsumeUI = consume, true);
            ButtonOn(shop.BuyButton.gameObject, shop.BuyButton.OnClic);
            ButtonOn(shop.CloseBtn, shop.OnPlayClic);

            for (int i = 0; i < Pages.Length; i++)
            {
                var (page, title, upgrades) = Pages[i];
                ShopPanel panel = Page(shop.PanelRoot.transform, page);
                foreach (UpgradeButtonType type in upgrades)
                    Upgrade<ShopUpgradeButton>("Upgrade_" + type, panel, type);
                Tab(shop.TabRoot.transform, "Button (" + i + ")", title, panel);
            }

            ShopPanel offers = Page(shop.PanelRoot.transform, ShopPageType.MYSTERYBOX);
            foreach (var (type, product) in Offers)
            {
                var offer = Upgrade<ShopUpgradeButtonReal>("Offer_" + type, offers, UpgradeButtonType.REACTOR);
                offer.RealType = type;
                offer.ItemPackage = product;
                if (type == UpgradeButtonRealCurrencyType.STARTER_PACK)
                    StarterPack(offer, offers);
            }
            Tab(shop.TabRoot.transform, "Button (" + Pages.Length + ")", "SHOP_OFFERS", offers);

            ShopWiring.Shop(shop);
            return OnUILayer(shop);
        }

        static ShopPanel Page(Transform panelRoot, ShopPageType type)
        {
            var panel = Build.Child<ShopPanel>("Page_" + type, panelRoot, true);
            panel.PageType = type;
            panel.gameObject.AddComponent<CanvasGroup>();
            return panel;
        }

        static T Upgrade<T>(string name, ShopPanel panel, UpgradeButtonType type) where T : ShopUpgradeButton
        {
            var upgrade = Build.Child<T>(name, panel.transform, true);
            upgrade.Type = type;
            ButtonOn(upgrade.gameObject, upgrade.OnClic);
            Build.Add<Image>(upgrade.gameObject);
            return upgrade;
        }

        /// <summary>
        /// The starter-pack offer shows while its promotion runs and it is not owned; otherwise an
        /// empty cell stands in its place (ShopUpgradeStarterPack.Start, when the shop first shows).
        /// </summary>
        static void StarterPack(ShopUpgradeButtonReal offer, ShopPanel page)
        {
            Add<ShopUpgradeStarterPack>(offer.gameObject, s =>
            {
                s.StarterPackItem = offer;
                s.Button = offer.gameObject;
                s.EmptyButton = Build.Obj("EmptyButton", page.transform, true);
            });
        }

        static ShopTabButton Tab(Transform tabRoot, string name, string title, ShopPanel panel)
        {
            var tab = Build.Child<ShopTabButton>(name, tabRoot, true);
            tab.Title = title;
            tab.PanelToActivate = panel;
            ButtonOn(tab.gameObject, tab.OnClic);
            return tab;
        }

        // ---------------------------------------------------------------------------------------

        /// <summary>
        /// The skin panel (CameraRoot.Skins): the recap of the chosen skin and eyes with its buy /
        /// equip button, and two tabs, the skins and the eye expressions, each a scrolling list made
        /// from a template view. Opening it hides the start menu.
        /// </summary>
        public static SkinPanel SkinPanelCanvas(GameObject startCanvas)
        {
            GameObject go = NewCanvas("SkinPanel");
            var skins = Add<SkinPanel>(go, p =>
            {
                p.StartCanvas = startCanvas;
                p.Panel = Build.Obj("Panel", go.transform);
                p.RecapView = Recap(p.Panel.transform);
                p.TabRoot = Build.Child<ShopTabRoot>("TabRoot", p.Panel.transform, true);
                p.PanelRoot = Build.Child<ShopPanelRoot>("PanelRoot", p.Panel.transform, true);
                p.SkinPanelView = SkinList(p.PanelRoot.transform);
                p.EyePanelView = EyeList(p.PanelRoot.transform);
            });
            Tab(skins.TabRoot.transform, "SkinTab", "SKIN_TAB", skins.SkinPanelView);
            Tab(skins.TabRoot.transform, "EyeTab", "EYES_TAB", skins.EyePanelView);
            Button("SkinCloseButton", skins.Panel.transform, skins.Close);
            ShopWiring.SkinPanel(skins);
            return OnUILayer(skins);
        }

        static SkinRecapView Recap(Transform parent)
        {
            var recap = Child<SkinRecapView>("RecapView", parent, r =>
                r.BuyFX = Build.Child<ParticleController>("BuyFX", r.transform, true), true);
            recap.BuyButton.gameObject.name = "SkinBuyButton";
            Build.Add<Image>(recap.BuyButton.gameObject);
            recap.BuyAnimation = InspectorTween<TweenScale>(recap.BuyButton.gameObject);
            recap.BuyButton.onClick.AddListener(recap.OnBuy);
            return recap;
        }

        /// <summary>A scrolling page: the ScrollRect moves a content object whose first child is the template.</summary>
        static RectTransform ScrollPage(ShopPanel page)
        {
            page.gameObject.AddComponent<CanvasGroup>();
            var scroll = page.gameObject.AddComponent<ScrollRect>();
            var content = Build.Child<ContentSizeFitter>("Content", page.transform, true);
            scroll.content = (RectTransform)content.transform;
            return scroll.content;
        }

        static SkinPanelView SkinList(Transform panelRoot)
        {
            var page = Build.Child<SkinPanelView>("SkinPanelView", panelRoot, true);
            RectTransform content = ScrollPage(page);
            page.ViewPrefab = Child<SkinUIView>("SkinView", content, v =>
            {
                v.EnableColor = Color.white;
                v.DisableColor = new Color(0.5f, 0.5f, 0.5f, 1);
                v.DisableBotColor = new Color(0, 0, 0, 1);
            }, true);
            for (int id = 0; id < Skins.Count; id++)
                page.Skins.Add(Skins.Load(id));
            page.SkinVisuals = Sprites(Skins.Count);
            page.PageType = ShopPageType.SKIN;
            return page;
        }

        static ExpressionPanelView EyeList(Transform panelRoot)
        {
            var page = Build.Child<ExpressionPanelView>("ExpressionPanelView", panelRoot, true);
            RectTransform content = ScrollPage(page);
            page.ViewPrefab = Build.Child<EyeUIView>("EyeView", content, true);
            page.PageType = ShopPageType.EXPRESSION;
            return page;
        }
    }
}
