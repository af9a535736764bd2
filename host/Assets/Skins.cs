using UnityEngine;
using UnityStandIn;

namespace Host.Assets
{
    /// <summary>
    /// The bot skins, Resources "Skin/SkinNNN" (NNN = the SkinID saved by the skin panel). Player.ReloadSkin
    /// instantiates one under the player and hands it the body renderer and the eyes; the skin panel lists
    /// them all. Each skin has blank sprites for its idle frames, jump, orbit and death.
    /// </summary>
    public static class Skins
    {
        /// <summary>
        /// The ownership key of each skin, by id: empty for the skin everyone has, "LootSkinNNN" for a
        /// skin found in lootboxes, a store product id for a skin bought in the store, another key for
        /// the daily challenge's weekly reward.
        /// </summary>
        public static readonly string[] ProductNames =
        {
            string.Empty,
            "LootSkin001",
            Purchaser.s_skinAstrobot,
            Purchaser.s_skinDevilbot,
            "DailySkin004",
            Purchaser.s_skinLicornobot,
        };

        /// <summary>The skin won by winning every daily challenge of a week (CalendarController.RewardSkin).</summary>
        public const int DailyRewardSkin = 4;

        public static int Count => ProductNames.Length;

        public static void Register()
        {
            for (int id = 0; id < Count; id++)
            {
                int skinId = id;
                Engine.RegisterResource(Path(skinId), () => Create(skinId).gameObject);
            }
        }

        public static string Path(int id)
        {
            return "Skin/Skin" + id.ToString("D3");
        }

        /// <summary>The skin prefab of that id, through Resources as the game loads it.</summary>
        public static Skin Load(int id)
        {
            return Resources.Load<Skin>(Path(id));
        }

        static Skin Create(int id)
        {
            return Build.Prefab<Skin>("Skin" + id.ToString("D3"), skin =>
            {
                skin.ID = id;
                skin.ProductName = ProductNames[id];
                skin.EyeColor = Color.white;
                skin.GlowColor = Color.white;
                skin.TrailGradient = new Gradient();
                skin.IdlePSprite = LevelAssets.Sprites(2);
            });
        }
    }
}
