using UnityEngine;
using UnityEngine.UI;
using UnityStandIn;
using Host.Assets;
using static Host.Assets.LevelAssets;

namespace Host.Scenes
{
    /// <summary>
    /// The three level scenes, Tuto, Endless and DailyChallenge: the same level with another
    /// LevelControler.State. A level holds the controller with its patterns, waves and player prefab,
    /// the spawn points, the launch pad with its door and hyper-jump reactor, the triggers the bot
    /// crosses after take-off, the hyper-jump asteroid belt, and an event system; the tutorial adds its
    /// intro cutscene and its tip canvas. The camera rig and every canvas come with the additive
    /// LevelComponent scene that the controller loads.
    /// </summary>
    public static class LevelScenes
    {
        public const string Tuto = "Tuto", Endless = "Endless", DailyChallenge = "DailyChallenge";

        /// <summary>Where things stand, in world units (y up): the pad is at the origin.</summary>
        public static readonly Vector3 LaunchPoint = Vector3.zero;
        public static readonly Vector3 CameraSpawn = new Vector3(0, 8, 0);
        public static readonly Vector3 FirstSpawn = new Vector3(0, 30, 0);
        /// <summary>Crossed right after take-off: the bot spends its items and the patterns come (ItemPreviewAnimation).</summary>
        public static readonly Vector3 ItemPreview = new Vector3(0, 15, 0);
        public static readonly Vector3 EnterAthmosphere = new Vector3(0, 35, 0);
        /// <summary>The tutorial's meteor, shown first by the intro cutscene.</summary>
        public static readonly Vector3 Meteor = new Vector3(0, 300, 0);

        public static void Register()
        {
            Engine.RegisterScene(Tuto, () => BuildLevel(LevelState.Tuto));
            Engine.RegisterScene(Endless, () => BuildLevel(LevelState.Endless));
            Engine.RegisterScene(DailyChallenge, () => BuildLevel(LevelState.DailyChallenge));
        }

        static void BuildLevel(LevelState state)
        {
            Build.Events();

            LevelControler level = Controler(state);
            LaunchPad(level.LaunchPoint);
            Trigger<ItemPreviewAnimation>("ItemPreview", ItemPreview, 60);
            Trigger<EnterAthmosphereTrigger>("EnterAthmosphere", EnterAthmosphere, 60);

            if (state == LevelState.Tuto)
            {
                TutoCanvas();
                TutoCinematique(level);
            }
        }

        /// <summary>The level controller and the level data it holds.</summary>
        static LevelControler Controler(LevelState state)
        {
            GameObject go = Build.Obj("LevelControler");
            return Add<LevelControler>(go, level =>
            {
                level.State = state;
                level.Patterns = Patterns.Manager(go.transform);
                level.DebugInfo = Patterns.Tutorial();
                level.DebugInfo_powerUp = Patterns.TutorialPowerUp();
                level.DebugPowerType = PowerUpType.None;
                level.Waves = Patterns.WaveList();
                level.DailyChallengeWave = Patterns.DailyWave();
                level.PlayerPrefab = PlayerPrefab.Create();
                level.LaunchPoint = Point("LaunchPoint", LaunchPoint);
                level.CameraSpawn = Point("CameraSpawn", CameraSpawn);
                level.FirstSpawn = Point("FirstSpawn", FirstSpawn);
                level.HyperJumpAsteroidManager = AsteroidBelt();
            });
        }

        static Transform Point(string name, Vector3 position)
        {
            Transform point = Build.Obj(name).transform;
            point.position = position;
            return point;
        }

        static T Trigger<T>(string name, Vector3 position, float width) where T : Component
        {
            GameObject go = Build.Obj(name);
            go.transform.position = position;
            var box = go.AddComponent<BoxCollider2D>();
            box.isTrigger = true;
            box.size = new Vector2(width, 2);
            return Build.Add<T>(go);
        }

        /// <summary>
        /// The launch pad (found by PadLauncher and PadStartUI): the gauge the launch value shows on,
        /// the door the bot comes out of, and the reactor that rises with the start-jump upgrade.
        /// </summary>
        static PadElements LaunchPad(Transform launchPoint)
        {
            GameObject go = Build.Obj("LaunchPad");
            go.transform.position = launchPoint.position;
            var gauge = Build.Child<SpriteRenderer>("Gauge", go.transform);

            var door = Build.Child<PadDoor>("PadDoor", go.transform);
            SetField(door, "m_doorTopOpenPos", new Vector3(0, 2, 0));
            SetField(door, "m_doorBottomOpenPos", new Vector3(0, -2, 0));
            SetField(door, "m_openCurve", Linear01());
            SetField(door, "m_openDuration", 0.3f);
            SetField(door, "m_closeCurve", Linear01());
            SetField(door, "m_closeDuration", 0.3f);
            SetField(door, "m_stackableShakeController", Build.Child<StackableShakeController>("DoorShake", door));

            var reactor = Build.Child<PadHyperJumpReactor>("PadHyperJumpReactor", go.transform);
            var laser = (LineRenderer)GetField(reactor, "laser");
            laser.positionCount = 4;
            laser.SetPositions(new[] { Vector3.zero, new Vector3(0, 0.5f, 0), new Vector3(0, 1, 0), new Vector3(0, 1.5f, 0) });
            SetField(reactor, "openCurve", Linear01());
            SetField(reactor, "openDuration", 0.5f);
            SetField(reactor, "closeCurve", Linear01());
            SetField(reactor, "closeDuration", 0.3f);
            SetField(reactor, "stackableShakeController", Build.Child<StackableShakeController>("ReactorShake", reactor));

            return Add<PadElements>(go, pad =>
            {
                pad.activateReactor = true;
                pad.GaugesRenderers = new Renderer[] { gauge };
                pad.PadDoor = door;
                pad.PadHyperJumpReactor = reactor;
            });
        }

        /// <summary>
        /// The asteroid belt before each next wave (placed above the ship by the level), with the
        /// safe area past the belt and the atmosphere of the next world above it.
        /// </summary>
        static HyperJumpAsteroidManager AsteroidBelt()
        {
            GameObject go = Build.Obj("HyperJumpAsteroidManager");
            var belt = Add<HyperJumpAsteroidManager>(go, m =>
            {
                m.AsteroidPrefab = Patterns.Asteroid();
                m.AsteroidBySquare = 10;
            });
            AreaTrigger<HyperjumpSafeArea>("SafeArea", go.transform, 70);
            AreaTrigger<EnterAthmosphereTrigger>("EnterAthmosphere", go.transform, 110);
            return belt;
        }

        static void AreaTrigger<T>(string name, Transform parent, float y) where T : Component
        {
            GameObject go = Build.Obj(name, parent);
            go.transform.localPosition = new Vector3(0, y, 0);
            var box = go.AddComponent<BoxCollider2D>();
            box.isTrigger = true;
            box.size = new Vector2(200, 2);
            Build.Add<T>(go);
        }

        // ---------------------------------------------------------------------------------------
        // Tutorial.

        /// <summary>The tip canvas of the tutorial (tag TutoCanvas): a tip text, a hand or an arrow, a check mark.</summary>
        static TutoCanvas TutoCanvas()
        {
            GameObject go = Build.Obj("TutoCanvas", (Transform)null, true);
            go.tag = "TutoCanvas";
            go.AddComponent<Canvas>();
            var canvas = Add<TutoCanvas>(go, t =>
            {
                t.Group = go.AddComponent<CanvasGroup>(); // Appears fades the canvas in, its click fades Group out: one group
                t.Hand = Build.Obj("Hand", t.Group.transform);
                t.Hand.AddComponent<Animator>();
                t.HandVisual = Build.Obj("HandVisual", t.Hand.transform);
                t.ArrowVisual = Build.Obj("ArrowVisual", t.Hand.transform);
                t.Tips = Build.Child<Text>("Tips", t.Group);
            });
            SetLayer(go, LayerMask.NameToLayer("UI"));
            return canvas;
        }

        /// <summary>The intro cutscene: the meteor seen first, and the input locker over the screen.</summary>
        static TutoCinematique TutoCinematique(LevelControler level)
        {
            GameObject go = Build.Obj("TutoCinematique");
            return Add<TutoCinematique>(go, t =>
            {
                t.Level = level;
                t.Meteor = Build.Obj("Meteor", go.transform);
                t.Meteor.transform.position = Meteor;
                Build.Child<SpriteRenderer>("Visual", t.Meteor.transform);
                t.Meteor.SetActive(false);
                t.InputLocker = Build.Obj("InputLocker", (Transform)null, true);
                t.InputLocker.AddComponent<Canvas>();
                t.InputLocker.AddComponent<CanvasGroup>();
                // Taps land on it until the cutscene removes it, so the bot cannot be launched before.
                Build.Hit(Build.Child<Image>("Blocker", t.InputLocker.transform), new Rect(0, 0, Screen.width, Screen.height));
                SetLayer(t.InputLocker, LayerMask.NameToLayer("UI"));
            });
        }
    }
}
