using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityStandIn;
using Host.Assets;
using static Host.Assets.LevelAssets;

namespace Host.Scenes
{
    /// <summary>
    /// The scenes of the old prototype and of the developers' tools, which no game script loads:
    /// Loader (LoadScene, straight on to the hub through the loading screen), Hub (the hub menu:
    /// backgrounds switched by its buttons, the play button with its ship, a reload, a way to the
    /// tools), Menu (the patch list dragged into the world, and a way back to the hub) and Tools
    /// (the challenge list sorter, the particle capture, the seed log and the debug items that
    /// remove themselves).
    /// </summary>
    public static class PrototypeScenes
    {
        public const string Loader = "Loader", Hub = "Hub", Menu = "Menu", Tools = "Tools";
        /// <summary>Patches offered by the menu's list.</summary>
        public const int PatchCount = 3;
        /// <summary>The floor that patches stick to: its centre and size in world units.</summary>
        public static readonly Vector2 FloorCentre = new Vector2(0, -5), FloorSize = new Vector2(20, 4);

        public static void Register()
        {
            Engine.RegisterScene(Loader, () => Build.Add<LoadScene>(Build.Obj("LoadScene")).SceneName = Hub);
            Engine.RegisterScene(Hub, BuildHub);
            Engine.RegisterScene(Menu, BuildMenu);
            Engine.RegisterScene(Tools, BuildTools);
        }

        static Camera MainCamera(float size)
        {
            var camera = Build.Add<Camera>(Build.Obj("MainCamera"));
            camera.tag = "MainCamera";
            camera.orthographicSize = size;
            camera.transform.position = new Vector3(0, 0, -10);
            return camera;
        }

        static GameObject Canvas(string name)
        {
            GameObject go = Build.Obj(name, (Transform)null, true);
            go.AddComponent<Canvas>();
            return go;
        }

        static void BuildHub()
        {
            MainCamera(10);
            Build.Events();
            GameObject canvas = Canvas("HubCanvas");
            var backgrounds = new[] { "BG_HUB", "BG_Level", "BG_Garage", "BG_Back" };
            var bg = new Dictionary<string, GameObject>();
            foreach (string name in backgrounds)
                bg[name] = Build.Obj(name, canvas.transform);
            bg["BG_Level"].SetActive(false);
            bg["BG_Garage"].SetActive(false);

            var back = Add<Back_BTN>(Button("BackButton", canvas.transform, null).gameObject, b =>
            {
                b.BG_HUB = bg["BG_HUB"]; b.BG_Level = bg["BG_Level"]; b.BG_Garage = bg["BG_Garage"]; b.BG_Back = bg["BG_Back"];
            });
            ButtonOn(back.gameObject, back.OnClick);
            var challenges = Add<ChallengesBTN>(Button("ChallengesButton", canvas.transform, null).gameObject, b =>
            {
                b.BG_HUB = bg["BG_HUB"]; b.BG_Level = bg["BG_Level"]; b.BG_Garage = bg["BG_Garage"]; b.BG_Back = bg["BG_Back"];
            });
            ButtonOn(challenges.gameObject, challenges.OnClick);
            var garage = Add<Custom_BTN>(Button("GarageButton", canvas.transform, null).gameObject, b =>
            {
                b.BG_HUB = bg["BG_HUB"]; b.BG_Level = bg["BG_Level"]; b.BG_Garage = bg["BG_Garage"]; b.BG_Back = bg["BG_Back"];
            });
            ButtonOn(garage.gameObject, garage.OnClick);

            var reload = Build.Add<BTN_ReloadScene>(Button("ReloadButton", canvas.transform, null).gameObject);
            ButtonOn(reload.gameObject, reload.OnClick);

            var play = Add<LoadLevel>(Button("PlayButton", canvas.transform, null).gameObject, l => l.SceneName = Menu);
            play.Ship_GO.SetActive(false);
            ButtonOn(play.gameObject, play.OnClick);

            var tools = Add<ChangeScene>(Button("ToolsButton", canvas.transform, null).gameObject, c => c.SceneName = Tools);
            ButtonOn(tools.gameObject, tools.OnClick);
            SetLayer(canvas, LayerMask.NameToLayer("UI"));
        }

        /// <summary>The patch list (MenuDialog, one MenuListItem per sprite in a scroll list) over a floor.</summary>
        static void BuildMenu()
        {
            MainCamera(10);
            Build.Events();
            GameObject floor = Build.Obj("Floor");
            floor.transform.position = FloorCentre;
            floor.AddComponent<BoxCollider2D>().size = FloorSize;
            Build.Add<SpriteRenderer>(floor);

            GameObject canvas = Canvas("MenuCanvas");
            var list = Build.Child<ScrollRect>("List", canvas.transform);
            var content = Build.Obj("Content", list.transform).GetComponent<RectTransform>();
            list.content = content;
            var dialog = Add<MenuDialog>(canvas, m =>
            {
                m.Content = content;
                m.CustoItemPrefab = Build.Prefab<MenuListItem>("MenuListItem", null, true).gameObject;
                m.Sprites = Sprites(PatchCount);
            });
            Object.DestroyImmediate(dialog.DragItem.gameObject); // set only while an item is dragged
            var hub = Add<LoadSceneButton>(Button("HubButton", canvas.transform, null).gameObject, l => l.SceneToLoad = Hub);
            ButtonOn(hub.gameObject, hub.OnClic);
            SetLayer(canvas, LayerMask.NameToLayer("UI"));
        }

        /// <summary>
        /// The tools: the challenge list sorter on the game's challenge list, two particle captures
        /// (frame by frame for three frames, and a four-frame atlas of a burst), the seed log, and
        /// the debug items that remove themselves (gold cheat, delete save, FPS counter).
        /// </summary>
        static void BuildTools()
        {
            MainCamera(10);
            Build.Events();
            Add<ChallengeManagerEditor>(Build.Obj("ChallengeManagerEditor"), e => e.Challenges = PlayerPrefab.ChallengeList());

            Capture("FrameCapture", "Frames", null, 3);
            var burst = Build.Add<ParticleSystem>(Build.Obj("Burst"));
            Capture("AtlasCapture", "Atlas", burst, 4);

            Build.Add<SeedTest>(Build.Obj("SeedTest"));
            GameObject canvas = Canvas("DebugCanvas");
            Build.Add<GiveGoldButton>(Button("GiveGoldButton", canvas.transform, null).gameObject);
            Build.Add<DeleteSaveButton>(Button("DeleteSaveButton", canvas.transform, null).gameObject);
            Build.Child<FpsCounter>("FpsCounter", canvas.transform, true);
        }

        /// <summary>A capture of 8 x 8 pixel frames into ScreenShots/<paramref name="sequence"/>; with a particle system, as an atlas of its frames.</summary>
        static ParticleCapture Capture(string name, string sequence, ParticleSystem particles, int frames)
        {
            var capture = Add<ParticleCapture>(Build.Obj(name), c =>
            {
                c.m_resolutionX = 8;
                c.m_resolutionY = 8;
                SetField(c, "m_framerate", 30);
                SetField(c, "m_framecount", particles != null ? frames : 0);
                SetField(c, "m_maxImagesCount", frames);
                SetField(c, "m_createAtlas", particles != null);
                SetField(c, "sequenceName", sequence);
            });
            if (particles == null) // none set: the capture runs frame by frame
                Object.DestroyImmediate(((ParticleSystem)GetField(capture, "m_particleSystem")).gameObject);
            else
                SetField(capture, "m_particleSystem", particles);
            return capture;
        }
    }
}
