using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityStandIn;
using Host.Assets;
using static Host.Assets.LevelAssets;

namespace Host.Scenes
{
    /// <summary>
    /// The LevelComponent scene, loaded additively by every level (LevelControler.Awake): the camera
    /// rig tagged CameraRoot (main camera tagged MainCamera, UI camera, hyper-jump backdrop) and every
    /// canvas it hands the player to: in-game HUD, start menu, shop and skins (ShopCanvases), game
    /// over, pause, options, daily challenge calendar and the wave dialogues. Buttons carry the
    /// listeners the scene would give them; objects found by name are named so.
    /// </summary>
    public static class LevelComponentScene
    {
        public const string Name = "LevelComponent";
        /// <summary>The main camera's half height in world units when nothing zooms.</summary>
        public const float CameraSize = 15;
        /// <summary>Where the launch's cancel button is on the screen (pixels).</summary>
        public static readonly Rect CancelButtonArea = new Rect(60, 240, 240, 160);
        /// <summary>Where the pause button sits on the screen (pixels, from the bottom left).</summary>
        public static readonly Rect PauseButtonArea = new Rect(900, 1700, 160, 160);
        /// <summary>Dialogue lines per wave (DialogueRoot: keys W{wave}_DIAL_000..).</summary>
        public static readonly int[] DialogueCountPerWave = { 2, 2, 2, 2, 2, 2, 2, 2 };
        /// <summary>Languages offered in the options (ChangeLangBtn.Lang).</summary>
        public static readonly string[] Languages = { "EN", "FR" };
        /// <summary>Bonus counts shown on the start menu (GetLootCount).</summary>
        public static readonly UpgradeButtonType[] GiftCounts =
        {
            UpgradeButtonType.BONUS_CASH, UpgradeButtonType.BONUS_DRINK, UpgradeButtonType.BONUS_REVIVE,
            UpgradeButtonType.BONUS_SHIELD, UpgradeButtonType.BONUS_FUEL,
        };

        /// <summary>
        /// The store promotions (PromoManager.Promotions, ids = indices): id, product, hours it
        /// lasts, hours before it starts after the previous one, gold bonus. The starter pack comes
        /// first; then the others in PromotionOrder.
        /// </summary>
        public static readonly (int id, string product, float hours, float delay, int gold)[] PromotionList =
        {
            (0, Purchaser.s_starterPack, 48, 0, 500),
            (1, Purchaser.s_adCleaner, 24, 24, 0),
            (2, Purchaser.s_goldMultiplier, 24, 24, 0),
            (3, Purchaser.s_turboLootbox, 24, 24, 0),
            (4, Purchaser.s_skinAstrobot, 24, 24, 0),
            (5, Purchaser.s_skinLicornobot, 24, 24, 0),
        };
        public static readonly int[] PromotionOrder = { 1, 2, 3, 4, 5 };

        public static void Register()
        {
            Engine.RegisterScene(Name, BuildScene);
        }

        static void BuildScene()
        {
            CameraRoot rig = Rig();
            rig.PlayerUI = PlayerUI();
            rig.PauseUI = PauseUI();
            rig.OptionUI = OptionUI();
            rig.DailyChallengePanel = DailyPanel();
            DailyLeaderboards.Panel();
            rig.Dialogue = Dialogues();
            rig.ShopRoot = ShopCanvases.Shop();
            rig.SplashCanvas = StartMenu(rig);
            rig.Skins = ShopCanvases.SkinPanelCanvas(rig.SplashCanvas.gameObject);
            ShopWiring.SkinButton(rig.SplashCanvas.transform.Find("StartPanel"), rig.Skins);
            rig.SplashCanvas.Skins = rig.Skins;
            rig.GameOverCanvas = GameOver(rig);
            Promotions(rig);
            SocialWiring.FacebookShare(rig);
        }

        // ---------------------------------------------------------------------------------------

        /// <summary>
        /// The rig: its position is the camera's. The main camera (with the shake mixer and the
        /// hyper-jump backdrop that covers its view) and the UI camera are its children.
        /// </summary>
        static CameraRoot Rig()
        {
            GameObject go = Build.Obj("CameraRoot");
            go.tag = "CameraRoot";

            var main = Build.Child<Camera>("MainCamera", go.transform);
            main.tag = "MainCamera";
            main.orthographicSize = CameraSize;
            main.transform.localPosition = new Vector3(0, 0, -10);
            Build.Add<StackableShake>(main.gameObject);
            Build.Add<PlayerLight>(main.gameObject);

            var ui = Build.Child<Camera>("UICamera", go.transform);
            ui.orthographicSize = CameraSize;

            var hyperJump = Build.Child<HyperjumpRoot>("HyperjumpRoot", main.transform);

            return Add<CameraRoot>(go, rig =>
            {
                rig.mainCamera = main;
                rig.uiCamera = ui;
                rig.HyperJumpRoot = hyperJump;
                rig.PadStartUI = Build.Child<PadStartUI>("PadStartUI", go.transform);
            });
        }

        /// <summary>A screen canvas: Canvas, CanvasGroup, on the UI layer (set again once it is filled).</summary>
        public static GameObject NewCanvas(string name)
        {
            GameObject go = Build.Obj(name, (Transform)null, true);
            go.AddComponent<Canvas>();
            go.AddComponent<CanvasGroup>();
            go.layer = LayerMask.NameToLayer("UI");
            return go;
        }

        /// <summary>Marks a canvas and its content as UI, once built.</summary>
        public static T OnUILayer<T>(T component) where T : Component
        {
            SetLayer(component.gameObject, LayerMask.NameToLayer("UI"));
            return component;
        }

        /// <summary>
        /// A tween set in the inspector and switched on by the script when needed (a pulsing
        /// button): looping, kept when finished, disabled to begin with.
        /// </summary>
        public static T InspectorTween<T>(GameObject go) where T : TweenBase
        {
            T tween = Add<T>(go, t =>
            {
                t.Target = go;
                t.Duration = 0.5f;
                t.Curve = Linear01();
                t.Loop = true;
                t.DestroyOnFinish = false;
            });
            if (tween is TweenScale scale)
            {
                scale.From = Vector3.one;
                scale.To = Vector3.one * 1.1f;
            }
            tween.enabled = false;
            return tween;
        }

        /// <summary>The pop-up that item and shop purchases show (PlayerUIRoot.ConsumeUi, BuyButton.ConsumeUI).</summary>
        public static ItemConsumeUI ConsumeUI(Transform parent)
        {
            return Child<ItemConsumeUI>("ConsumeUI", parent, c =>
            {
                c.faderAlphaMultiplier = 0.75f;
                c.visualAlphaMultiplier = 1;
                c.visualScaleMultiplier = 1;
                c.scaleInCurve = Linear01();
                c.scaleOutCurve = Linear01();
                c.duration = 0.6f;
                c.waitDuration = 1;
                c.FaderAlphaShopMul = 0.75f;
            }, true);
        }

        // ---------------------------------------------------------------------------------------

        /// <summary>The in-game HUD: reactor gauge, coins, fuel gauge, daily count, meter, chrono, cancel.</summary>
        static PlayerUIRoot PlayerUI()
        {
            GameObject go = NewCanvas("PlayerUI");
            var hud = Add<PlayerUIRoot>(go, ui =>
            {
                ui.ReactorRoot = ReactorGauges(go.transform);
                ui.FuelCollectRoot = Build.Child<FuelCollectRoot>("FuelCollectRoot", go.transform, true);
                ui.DailyCollectibleRoot = Build.Child<DailyCollectibleRoot>("DailyCollectibleRoot", go.transform, true);
                ui.MeterRoot = Child<MeterCounterUI>("MeterRoot", go.transform, m =>
                    m.ProgressionRoot = Build.Child<ProgressionUIRoot>("ProgressionRoot", m.transform, true), true);
                // On its own canvas: the level-up box of the game over report shows it too,
                // when LevelControler has hidden the HUD.
                ui.ConsumeUi = OnUILayer(ConsumeUI(NewCanvas("ConsumeCanvas").transform));
            });
            hud.FuelCollectRoot.BG.sizeDelta = new Vector2(40, 400);
            hud.WarningRoot.AddComponent<CanvasGroup>();
            hud.CancelRoot.AddComponent<CanvasGroup>();
            Build.Hit(Button("CancelButton", hud.CancelRoot.transform, hud.OnCancelJump), CancelButtonArea);
            go.GetComponent<CanvasGroup>().alpha = 0;
            return OnUILayer(hud);
        }

        /// <summary>The reactor charges: one gauge copied per charge from the SubGauge template.</summary>
        static ReactorUIRoot ReactorGauges(Transform parent)
        {
            var root = Child<ReactorUIRoot>("ReactorRoot", parent, r =>
            {
                Transform gauges = Build.Obj("Gauges", r.transform).transform;
                r.SubGauge = Build.Child<ReactorGauge>("SubGauge", gauges, true);
            }, true);
            root.BGGauge.rectTransform.sizeDelta = new Vector2(40, 300);
            InspectorTween<TweenColor>(root.BGGauge.gameObject);
            InspectorTween<TweenColor>(root.ReactorSprite.gameObject);
            root.SubGauge.StepFillReactor.AddComponent<Image>();
            root.SubGauge.FXRoot = Build.Child<ReactorUIFX>("FXRoot", root.SubGauge, true);
            return root;
        }

        // ---------------------------------------------------------------------------------------

        /// <summary>
        /// The start menu shown on the pad: gold, shop, daily box, gifts, challenges, skins, daily
        /// challenge, options; it fades out when the jump starts. The gated buttons are their own
        /// Root, so the gates hide what the player presses.
        /// </summary>
        static SplashCanvas StartMenu(CameraRoot rig)
        {
            GameObject go = NewCanvas("SplashCanvas");
            Transform start = Build.Obj("StartPanel", go.transform).transform;
            var shopGroup = Build.Obj("ShopGroup", start);
            var shopButton = ShopButton(shopGroup.transform, rig.ShopRoot, rig.PlayerUI, false);

            var splash = Add<SplashCanvas>(go, s =>
            {
                s.GoldView = Build.Child<GoldUIView>("GoldView", start, true);
                s.ShopButton = shopButton;
                s.DailyBox = DailyBox(start, shopButton);
                s.ChallengeButton = Child<ChallengeOpenButton>("ChallengeButton", start, c => c.Root = c.gameObject, true);
                s.GiftPanel = GiftPanel(start);
                s.DailyBtn = Child<DailyChallengeUIBtn>("DailyChallengeButton", start, d =>
                {
                    d.Root = d.gameObject;
                    d.popupPrefab = UIPrefabs.PopupPrefab();
                }, true);
                s.ChallengePanelPrefab = UIPrefabs.ChallengePanel();
            });
            splash.ChallengeButton.Parent = splash;
            ButtonOn(splash.ChallengeButton.gameObject, splash.ChallengeButton.OnClic);
            ButtonOn(splash.DailyBtn.gameObject, splash.DailyBtn.OnClic);
            ButtonOn(splash.InvisibleButton, splash.InvisibleButtonClick);
            Button("SwitchModeButton", start, splash.SwitchModeDaily);
            Button("OptionButton", start, rig.OptionUI.Open);
            Build.Obj("FBButton", start);
            return OnUILayer(splash);
        }

        /// <summary>
        /// The button that reloads the level with the shop open. Its group hides until the first
        /// death (ToShopButton.Awake).
        /// </summary>
        public static ToShopButton ShopButton(Transform group, ShopRoot shop, PlayerUIRoot playerUI, bool onGameOver)
        {
            var button = Child<ToShopButton>(onGameOver ? "GameOverShopButton" : "ShopButton", group, b =>
            {
                b.ShopRoot = shop;
                b.playerUI = playerUI;
                b.OnGameOver = onGameOver;
            }, true);
            button.Animation = InspectorTween<TweenScale>(button.gameObject);
            ButtonOn(button.gameObject, button.RestartPlayAction);
            Build.Add<Image>(button.gameObject);
            return button;
        }

        /// <summary>The daily lootbox: ready every half hour, opened through the lootbox panel.</summary>
        static LootboxDailyRoot DailyBox(Transform parent, ToShopButton shopButton)
        {
            var box = Child<LootboxDailyRoot>("DailyBox", parent, d =>
            {
                d.Root = d.gameObject;
                d.LootPanelPrefab = UIPrefabs.LootboxPanelPrefab();
                d.popupPrefab = UIPrefabs.PopupPrefab();
                d.ShopButton = shopButton;
                d.StartPanel = parent.gameObject;
            }, true);
            box.Animation = InspectorTween<TweenScale>(box.gameObject);
            ButtonOn(box.Visual.gameObject, box.OnClic);
            return box;
        }

        /// <summary>The counts of bonus items owned (GetLootCount per bonus type).</summary>
        static LootGiftPanel GiftPanel(Transform parent)
        {
            var panel = Build.Child<LootGiftPanel>("GiftPanel", parent, true);
            foreach (UpgradeButtonType type in GiftCounts)
                Build.Child<GetLootCount>(type.ToString(), panel.transform, true).UpgradeType = type;
            return panel;
        }

        // ---------------------------------------------------------------------------------------

        /// <summary>The pause menu: its button shows once the jump starts; the panel lists the challenges.</summary>
        static PauseUICanvas PauseUI()
        {
            GameObject go = NewCanvas("PauseUI");
            var pause = Add<PauseUICanvas>(go, p =>
            {
                p.Panel = Build.Obj("Panel", go.transform);
                p.ChallengeRoot = UIPrefabs.ChallengeList(p.Panel.transform);
                p.PopupPrefab = UIPrefabs.PopupPrefab();
            });
            Build.Child<Text>("PauseTitle (3)", pause.Panel.transform);
            Build.Hit(Button("PauseButton", go.transform, pause.Open), PauseButtonArea);
            Button("ResumeButton", pause.Panel.transform, pause.Close);
            Button("RestartButton", pause.Panel.transform, pause.Restart);
            return OnUILayer(pause);
        }

        /// <summary>
        /// The options: version, language flags, and the debug items hidden on Awake; the Fader
        /// behind the panel covers the screen, so a tap while they are open stays on the UI.
        /// </summary>
        static OptionUICanvas OptionUI()
        {
            GameObject go = NewCanvas("OptionUI");
            var options = Add<OptionUICanvas>(go, o => o.Panel = Build.Obj("Panel", go.transform));
            Build.Hit(Build.Add<Image>(options.Fader.gameObject), new Rect(0, 0, Screen.width, Screen.height));
            foreach (string lang in Languages)
            {
                var flag = Build.Child<ChangeLangBtn>("Flag" + lang, options.FlagRoot.transform, true);
                flag.Lang = lang;
                flag.popupPrefab = UIPrefabs.PopupPrefab();
                ButtonOn(flag.gameObject, flag.OnClic);
            }
            Build.Obj("ClearSave", options.Panel.transform);
            Build.Obj("Achievement", options.Panel.transform);
            options.LevelDebugField.gameObject.name = "InputField";
            Button("OptionCloseButton", options.Panel.transform, options.Close);
            OptionPanel.Fill(options);
            return OnUILayer(options);
        }

        /// <summary>
        /// The daily challenge canvas: the calendar of the week (CalendarRoot with its controller)
        /// and the button that opens it. Shown in daily mode only.
        /// </summary>
        static DailyChallengePanel DailyPanel()
        {
            GameObject go = NewCanvas("DailyChallengePanel");
            var group = go.GetComponent<CanvasGroup>();
            group.alpha = 0;
            group.interactable = false;
            group.blocksRaycasts = false;

            GameObject calendar = Build.Obj("Calendar", go.transform);
            var controller = Add<CalendarController>(calendar, c => c.RewardSkin = Skins.Load(Skins.DailyRewardSkin));
            for (int day = 0; day < 7; day++)
            {
                var item = Build.Child<CalendarDateItem>("Day" + day, calendar.transform, true);
                controller.DateItems.Add(item);
                ButtonOn(item.gameObject, item.OnDateItemClick);
            }
            var root = Build.Add<CalendarRoot>(calendar);
            Button("CloseCalendar", calendar.transform, root.Close);

            var panel = Add<DailyChallengePanel>(go, p => p.CalendarRoot = root);
            ButtonOn(panel.CalendarButton, panel.OpenCalendar);
            return OnUILayer(panel);
        }

        /// <summary>The wave dialogues shown on reaching a new wave for the first time.</summary>
        static DialogueRoot Dialogues()
        {
            GameObject go = NewCanvas("Dialogue");
            var dialogue = Add<DialogueRoot>(go, d =>
            {
                d.m_dialogueCountPerWave = new List<int>(DialogueCountPerWave);
                d.Canvas = go.GetComponent<Canvas>();
                d.Root = Build.Obj("Root", go.transform);
                d.Panel = Build.Obj("Panel", d.Root.transform);
                d.Panel.AddComponent<CanvasGroup>();
                d.Fader = Build.Child<Image>("Fader", d.Root.transform);
                d.MechIllu = Build.Child<Image>("MechIllu", d.Panel.transform);
                d.Dialogue = Build.Child<Text>("Dialogue", d.Panel.transform);
                d.ButtonObj = Button("NextDialogue", d.Panel.transform, null).gameObject;
            });
            ButtonOn(dialogue.ButtonObj, dialogue.OnPassDialogue);
            return OnUILayer(dialogue);
        }

        // ---------------------------------------------------------------------------------------

        /// <summary>
        /// The store promotions of the start menu (from the third run on): the promo button with
        /// its countdown, the promo pop-up (closed), and the locker that holds clicks for a second.
        /// </summary>
        static PromoManager Promotions(CameraRoot rig)
        {
            GameObject go = NewCanvas("PromoPopup");
            var popup = Add<CosmoPromoPopup>(go, p =>
            {
                p.ShopPanel = rig.ShopRoot;
                p.SkinPanel = rig.Skins;
                p.Panel = Build.Obj("Panel", go.transform);
                p.Panel.AddComponent<CanvasGroup>();
            });
            Button("BuyPromo", popup.Panel.transform, popup.OnPopupValidate);
            Button("ClosePromo", popup.Panel.transform, popup.OnCancel);
            OnUILayer(popup).gameObject.SetActive(false);

            Transform start = rig.SplashCanvas.transform.Find("StartPanel");
            var button = Child<CosmoPromoViewButton>("PromoButton", start, b => b.popup = popup, true);
            ButtonOn(button.gameObject, button.OnClic);
            OnUILayer(button);

            GameObject locker = Build.Obj("ClicLocker", rig.SplashCanvas.transform);
            Build.Add<Image>(locker);

            return Add<PromoManager>(Build.Obj("PromoManager"), m =>
            {
                m.Popup = popup;
                m.PromoButton = button;
                m.ClicLocker = locker;
                m.StarterPackID = 0;
                m.GiftProduct = Purchaser.s_skinDevilbot;
                m.Promotions = new List<Promotion>();
                foreach (var (id, product, hours, delay, gold) in PromotionList)
                    m.Promotions.Add(new Promotion
                    {
                        ID = id, Product = product, Duration = hours, StartDelay = delay, GoldBonus = gold,
                        Visual = Build.Blank, Title = "PROMO_TITLE_" + id, Desc = "PROMO_DESC_" + id,
                    });
                m.PromotionOrder = new List<int>(PromotionOrder);
                m.m_curentPromotionID = -1;
            });
        }

        // ---------------------------------------------------------------------------------------

        /// <summary>
        /// The game over report (shown by LevelControler.DisplayGameOverView): meters, coins, death
        /// reason, challenge report, loot, restart / continue / shop; the daily report beside it.
        /// Inactive until the first death.
        /// </summary>
        static GameOverView GameOver(CameraRoot rig)
        {
            GameObject go = NewCanvas("GameOverCanvas");
            GameObject shopGroup = Build.Obj("ShopGroup", go.transform);
            var shopButton = ShopButton(shopGroup.transform, rig.ShopRoot, rig.PlayerUI, true);

            var view = Add<GameOverView>(go, g =>
            {
                g.ShopButton = shopButton;
                g.multiplierFeedback = Build.Child<GoldMultiplierFeedback>("GoldMultiplierFeedback", go.transform, true);
                g.LootPanelPrefab = UIPrefabs.LootboxPanelPrefab();
                g.Challenge = UIPrefabs.ChallengePanel();
                g.Stars = new List<GameObject>();
                for (int i = 0; i < 3; i++)
                    g.Stars.Add(Build.Child<Image>("Star" + i, go.transform).gameObject);
                g.Card = Build.Child<LootboxCard>("Card", go.transform, true);
                g.Calendar = rig.DailyChallengePanel.CalendarRoot.GetComponent<CalendarController>();
                GameOverTexts.Preset(g);
            });
            view.Card.transform.SetParent(view.CardRoot.transform, false);
            ButtonOn(view.RestartBtn, view.Restart);
            ButtonOn(view.AdButton, view.Continue);
            ButtonOn(view.RestartBtn_daily, view.Restart);
            ButtonOn(view.AdButton_daily, view.Continue);
            ButtonOn(view.CardLocker.gameObject, view.OnCloseCard);
            view.DeathRoot.AddComponent<CanvasGroup>();
            view.DeathRoot_Daily.AddComponent<CanvasGroup>();
            Build.Child<Text>("TotalCoinLabel", view.PanelRoot.transform);
            Build.Child<Text>("Best new", view.PanelRoot.transform);
            go.SetActive(false);
            return OnUILayer(view);
        }
    }
}
