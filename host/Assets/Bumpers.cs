using UnityEngine;
using static Host.Assets.LevelAssets;

namespace Host.Assets
{
    /// <summary>
    /// The bumpers among the PatternManager's planet bricks (PlanetInfo.ID 3 and 4): a bot that
    /// touches one is pushed out along the bumper's up, at once (AutoJump) or on the next tap.
    /// </summary>
    public static class Bumpers
    {
        public const int Auto = 3, Manual = 4;
        /// <summary>The push: as strong as the bot's own jump (Player.force_jump).</summary>
        public const float JumpForce = 50;
        /// <summary>Its weight as a reactor target in a pattern (PlanetInfo.DistanceModifier; a planet's is 100): the reactor makes for a planet first, unless the bumper is half as far.</summary>
        public const float DistanceModifier = 50;

        public static JumperBumper Create(bool autoJump)
        {
            return Build.Prefab(autoJump ? "Bumper" : "BumperManual", go =>
            {
                go.tag = "Bumper";
                go.transform.localScale = Vector3.one * 2;
                go.AddComponent<CircleCollider2D>().radius = 1;
                go.AddComponent<Animator>();
                Add<JumperBumper>(go, b =>
                {
                    b.AutoJump = autoJump;
                    b.JumpForce = JumpForce;
                    b.PlanetStyle = PlanetType.Bumper;
                    b.Targetable = true;
                    b.TextureID = -1;
                    b.BumpFX_prefab = Fx("BumpFX");
                    b.BurstFX = Fx("BumperBurst");
                });
            }).GetComponent<JumperBumper>();
        }
    }
}
