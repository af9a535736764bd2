using System;
using UnityEngine;
using UnityEngine.UI;
using static Host.Assets.LevelAssets;

namespace Host.Assets
{
    /// <summary>
    /// The UI prefabs that level scripts instantiate: the confirmation pop-up, the challenge panel
    /// (and the challenge list it shares with the pause menu), the lootbox panel, the world title
    /// card and the power-up card. Each is a canvas whose camera the script sets to the rig's UI camera.
    /// Buttons carry the listeners the scene would give them.
    /// </summary>
    public static class UIPrefabs
    {
        /// <summary>Cards of a challenge list (ChallengeManager.CHALLENGE_COUNT) and stars of the level bar.</summary>
        public const int ChallengeCards = 3, LevelStars = 10, CardStars = 3;
        /// <summary>Lootbox cards: four, and two more with the turbo lootbox.</summary>
        public const int LootCards = 6;

        static GameObject CanvasRoot(GameObject go)
        {
            go.AddComponent<Canvas>();
            go.AddComponent<CanvasGroup>();
            return go;
        }

        /// <summary>The confirmation pop-up: a message, validate (or watch-an-ad) and cancel.</summary>
        public static Popup PopupPrefab()
        {
            return Build.Prefab("Popup", go =>
            {
                CanvasRoot(go);
                var popup = Add<Popup>(go, p =>
                {
                    p.Panel = Build.Obj("Panel", go.transform);
                    p.Panel.AddComponent<CanvasGroup>();
                    p.MessageLabel = Build.Child<Text>("MessageLabel", p.Panel.transform);
                });
                popup.ValidateButton = ButtonOn(popup.ValidateButton, popup.OnPopupValidate).gameObject;
                GameObject ad = popup.ValidateAddButton;
                ButtonOn(ad, popup.OnPopupAdValidate);
                ad.AddComponent<CanvasGroup>();
                ButtonOn(popup.CancelButton, popup.OnCancel);
                SetLayer(go, LayerMask.NameToLayer("UI"));
            }, true).GetComponent<Popup>();
        }

        /// <summary>
        /// A challenge list: the level with its stars and blazons, and one card per active
        /// challenge (SplashCanvas's challenge panel, the pause menu).
        /// </summary>
        public static ChallengeUIRoot ChallengeList(Transform parent)
        {
            var root = Build.Child<ChallengeUIRoot>("ChallengeRoot", parent, true);
            for (int i = 0; i < LevelStars; i++)
                Build.Child<ChallengeStarUI>("Star" + i, root.StarRoot.transform, true);
            root.LevelStarFX = Fx("LevelStarFX");
            root.Blazons = NewBlazons(new[] { 0, 5, 10, 20 });
            foreach (ChallengeAction action in Enum.GetValues(typeof(ChallengeAction)))
                root.SpriteList.Add(new ChallengeToSprite { Action = action, Sprite = Build.Blank });
            for (int i = 0; i < ChallengeCards; i++)
            {
                var card = Child<ChallengeCard>("Card" + i, root, c =>
                {
                    c.alphaCurve = Linear01();
                    c.scaleCurve = Linear01();
                }, true);
                card.gameObject.AddComponent<CanvasGroup>();
                card.canvasGroup = card.GetComponent<CanvasGroup>();
                for (int s = 0; s < CardStars; s++)
                    Build.Child<ChallengeStarUI>("Star" + s, card.StarRoot.transform, true);
                ButtonOn(card.Reload, card.OnReloadRequested);
            }
            return root;
        }

        static ChallengeUIRoot.Blazon[] NewBlazons(int[] levels)
        {
            var blazons = new ChallengeUIRoot.Blazon[levels.Length];
            for (int i = 0; i < levels.Length; i++)
                blazons[i] = new ChallengeUIRoot.Blazon { sprite = Build.Blank, level = levels[i] };
            return blazons;
        }

        /// <summary>The challenge panel opened from the start menu (SplashCanvas.ChallengePanelPrefab).</summary>
        public static ChallengeViewPanel ChallengePanel()
        {
            return Build.Prefab("ChallengeViewPanel", go =>
            {
                CanvasRoot(go);
                var panel = Add<ChallengeViewPanel>(go, p =>
                {
                    p.PanelRoot = Build.Obj("PanelRoot", go.transform);
                    p.ChallengeRoot = ChallengeList(p.PanelRoot.transform);
                    p.PopupPrefab = PopupPrefab();
                });
                Build.Child<Text>("PauseTitle (2)", panel.PanelRoot.transform);
                ButtonOn(panel.CloseBtn, panel.Close);
                ButtonOn(panel.NextBtn, panel.Close);
                SetLayer(go, LayerMask.NameToLayer("UI"));
            }, true).GetComponent<ChallengeViewPanel>();
        }

        /// <summary>
        /// The lootbox panel (daily box, game over): a box to open and the cards it reveals. Its
        /// animator's clips (on unscaled time) raise the events that let the panel go on.
        /// </summary>
        public static LootboxPanel LootboxPanelPrefab()
        {
            return Build.Prefab("LootboxPanel", go =>
            {
                CanvasRoot(go);
                var animator = go.AddComponent<Animator>();
                animator.updateMode = AnimatorUpdateMode.UnscaledTime;
                animator.AddEvent("Open", 0.5f, nameof(LootboxPanel.SetClicable));  // the box has landed
                animator.AddEvent("Reveal", 0.5f, nameof(LootboxPanel.RevealEnd)); // the box has burst open
                animator.AddEvent("Close", 0.3f, nameof(LootboxPanel.OnClose));    // the cards are away
                var panel = Add<LootboxPanel>(go, p =>
                {
                    p.Lootbox = Build.Child<LootboxUI>("Lootbox", go.transform, true);
                    p.popupPrefab = PopupPrefab();
                });
                for (int i = 0; i < LootCards; i++)
                {
                    var card = Child<LootboxCard>("Card" + i, panel.Lootbox.CardRoot.transform, c =>
                    {
                        c.revealRotationCurve = Linear01();
                        c.revealScaleCurve = Linear01();
                        c.revealRotationDuration = 0.3f;
                        c.revealScaleDuration = 0.2f;
                        c.closeScaleDuration = 0.2f;
                    }, true);
                    card.Front.gameObject.name = "Front";
                }
                ButtonOn(panel.bg.gameObject, panel.OnClic);
                SetLayer(go, LayerMask.NameToLayer("UI"));
            }, true).GetComponent<LootboxPanel>();
        }

        /// <summary>The world title card shown on reaching a wave already seen (Player.WorldUIPrefab).</summary>
        public static GameObject WorldEnter()
        {
            return Build.Prefab("WorldEnter", go =>
            {
                var root = Add<WorldEnterRoot>(go, w =>
                {
                    w.canvas = go.AddComponent<Canvas>();
                    w.DestroyTarget = go;
                });
                ButtonOn(root.ImageTuto.gameObject, root.OnTutoClose);
                SetLayer(go, LayerMask.NameToLayer("UI"));
            }, true);
        }

        /// <summary>The card presenting a power-up when it is picked up (PowerUpGift.TutoCanvas).</summary>
        public static GameObject PowerUpCard()
        {
            return Build.Prefab("PowerUpCard", go =>
            {
                var root = Add<TutoPowerUpRoot>(go, t =>
                {
                    t.canvas = go.AddComponent<Canvas>();
                    t.DestroyTarget = go;
                    t.PowerUpSprites = Sprites(Enum.GetValues(typeof(PowerUpType)).Length);
                });
                ButtonOn(root.ImageTuto.gameObject, root.OnTutoClose);
                SetLayer(go, LayerMask.NameToLayer("UI"));
            }, true);
        }
    }
}
