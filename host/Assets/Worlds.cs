using UnityEngine;
using UnityStandIn;
using static Host.Assets.LevelAssets;

namespace Host.Assets
{
    /// <summary>
    /// The world backdrops, Resources "World/WorldNN": 01..07 one per wave (07 is the tutorial's
    /// first world), 98 the daily challenge's, 99 the end of the game. A world has its hub items
    /// (bot counter, daily-challenge portal, progression board), its ambience and its parallax
    /// background, both shown once the bot reaches it; worlds 01..03 also lend their planet sprites
    /// to the patterns (World.GetTextureId).
    /// </summary>
    public static class Worlds
    {
        public static readonly int[] Ids = { 1, 2, 3, 4, 5, 6, 7, 98, 99 };
        /// <summary>Planet sprites of a world that patterns take their textures from (Planet.TextureID).</summary>
        public const int PlanetTextureCount = 3;
        /// <summary>Progression board: one marker per world of the run (the daily board uses the first seven, three stars each).</summary>
        public const int ProgressionMarkers = 8;

        public static void Register()
        {
            foreach (int id in Ids)
            {
                int worldId = id;
                Engine.RegisterResource(Path(worldId), () => Create(worldId).gameObject);
            }
        }

        public static string Path(int id)
        {
            return "World/World" + id.ToString("D2");
        }

        static World Create(int id)
        {
            return Build.Prefab<World>("World" + id.ToString("D2"), world =>
            {
                world.BotCounter = Build.Child<UnityEngine.UI.Text>("BotCounter", world.transform);
                world.DailyButton = Portal(world.transform);
                world.ProgressionRoot = Progression(world.transform);
                world.Ambiant.SetActive(false);
                Build.Add<ParalaxRoot>(world.GlobalBG).ParalaxFactor = 0.5f;
                Build.Child<SpriteRenderer>("Background", world.GlobalBG.transform);
                world.GlobalBG.SetActive(false);
                world.PlanetTextures = Sprites(id <= 3 ? PlanetTextureCount : 0);
                if (id == 1) PiggyBank.AddTo(world.transform);
            });
        }

        /// <summary>
        /// The daily-challenge portal of the hub (DailyChallengeActiveButton). Open in daily mode
        /// only; a touch on it closes it, back to the endless mode.
        /// </summary>
        static DailyChallengeActiveButton Portal(Transform world)
        {
            return Child<DailyChallengeActiveButton>("DailyButton", world, p =>
            {
                p.portalGo = Button("Portal", p, p.OnClic).gameObject;
                p.portalAnimationCurve = Linear01();
                p.portalAnimationDuration = 0.5f;
                p.portalScale = Vector3.one;
                p.FXsPortalCloseTiming = 0.5f;
            });
        }

        /// <summary>The progression board: a marker per world, three stars per daily-challenge day.</summary>
        static ProgressionVisualRoot Progression(Transform world)
        {
            var board = Build.Child<ProgressionVisualRoot>("ProgressionRoot", world);
            for (int i = 0; i < ProgressionMarkers; i++)
            {
                var marker = Build.Child<SpriteRenderer>("Marker" + i, board.transform);
                marker.transform.localPosition = new Vector3(0, i * 2, 0);
                board.Renderers.Add(marker);
            }
            for (int i = 0; i < 3 * (ProgressionMarkers - 1); i++)
                board.Stars.Add(Build.Child<SpriteRenderer>("Star" + i, board.StarRoot.transform));
            return board;
        }
    }
}
