using UnityEngine;
using Host.Scenes;
using static Host.Assets.LevelAssets;

namespace Host.Assets
{
    /// <summary>
    /// The piggy bank of the home world (PadPunchingBag): it hangs above the launch pad, so the bot
    /// punches it on every take-off with the launch strength. It belongs to the World01 prefab, which
    /// the level instantiates just before the player, so that its Start finds the player by tag.
    /// </summary>
    public static class PiggyBank
    {
        /// <summary>Content that fills the bank: each punch adds the launch value times 100.</summary>
        public const int MaxValue = 100;
        /// <summary>Where it hangs, in world units: above the pad, on the bot's way up.</summary>
        public static readonly Vector3 Position = LevelScenes.LaunchPoint + new Vector3(0, 6, 0);

        /// <summary>Adds the bank to the home world prefab (placed at the level's camera spawn).</summary>
        public static PadPunchingBag AddTo(Transform world)
        {
            GameObject go = Build.Obj("PadPunchingBag", world);
            go.transform.localPosition = Position - LevelScenes.CameraSpawn;
            var trigger = go.AddComponent<CircleCollider2D>();
            trigger.isTrigger = true;
            trigger.radius = 1.5f;
            return Add<PadPunchingBag>(go, bag =>
            {
                bag.MaxValue = MaxValue;
                bag.BusrtFX = Fx("PiggyBankBurst");
                bag.HitFX = Fx("PiggyBankHit");
            });
        }
    }
}
