/*
 * Builds the player bot prefab and the two data assets it points to. Statistics turns each static
 * (data, cost) table into UpgradeInfo rows of a new PlayerStatistique. ChallengeList turns the
 * Challenges tuples into ChallengeData entries whose id is their array index. Create builds both
 * first, then makes the prefab root with body, collider, animator and trail renderer, adds child
 * objects for the visuals, and hands every part to the Player component in one configuration
 * callback. The helpers Eyes, DefaultMagnetor, Reactor and Trail each return one configured part,
 * and Trail fills private PlayerTrail fields by reflection.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using static Host.Assets.LevelAssets;

namespace Host.Assets
{
    /// <summary>
    /// The player bot (LevelControler.PlayerPrefab): the Player component and every part that Player.cs
    /// and its helpers read (pad launcher, micro reactor, oxygen bottle, fuel tanker, shield, cash
    /// machine, eyes, trail, perfect feedback, default magnetor, reactor pastille), with its two data
    /// assets: the upgrade tables (PlayerStatistique) and the challenge list (ChallengeManager).
    /// </summary>
    public static class PlayerPrefab
    {
        // ---------------------------------------------------------------------------------------
        // Upgrade tables: one row per level, from level 0. data is what the level gives, cost what
        // it costs to reach it; lockZero marks an upgrade that is found in play before it can be
        // bought (LockLevelZero on the first row).

        public static readonly (float data, int cost)[] ReactorLevels = { (1, 0), (2, 100), (3, 300), (4, 800) };          // reactor charges
        /// <summary>
        /// Three rows, so this upgrade has levels 0 to 2; level 2 costs 600 and multiplies planet
        /// charge by 2.
        /// </summary>
        public static readonly (float data, int cost)[] ReactorAmpliLevels = { (1, 0), (1.5f, 200), (2, 600) };            // planet charge multiplier
        public static readonly (float data, int cost)[] BottleLevels = { (3, 0), (4, 150), (5, 400), (6, 900) };          // seconds of oxygen
        /// <summary>
        /// This one array feeds seven tables (Magnetor, Eclator, Destructor, Propulsor, Meteor,
        /// Esquiv, Invador), so an edit here changes all of them. Level 0 gives 0 seconds at cost
        /// 0, and that row is the one flagged LockLevelZero.
        /// </summary>
        public static readonly (float data, int cost)[] PowerUpLevels = { (0, 0), (8, 300), (10, 700), (12, 1500) };      // power-up seconds (found first)
        public static readonly (float data, int cost)[] CashMachineLevels = { (2, 0), (2.5f, 300), (3, 800) };            // gold multiplier
        public static readonly (float data, int cost)[] EnergyDrinkLevels = { (1, 0), (2, 300), (3, 800) };               // bonus reactor charges
        /// <summary>
        /// The data values 0, 1 and 2 are used as indices, so they must stay below
        /// ShieldReactorCharge's length of 3. For example, shield level 2 gives data 2, which reads
        /// 300 charge.
        /// </summary>
        public static readonly (float data, int cost)[] ShieldLevels = { (0, 0), (1, 300), (2, 800) };                    // row of JumperShield.ReactorChargePerLevel
        public static readonly (float data, int cost)[] FuelBoostLevels = { (10, 0), (15, 300), (20, 800) };              // fuel of a fuel drink
        public static readonly (float data, int cost)[] ReviveLevels = { (1, 0), (2, 400), (3, 1000) };
        /// <summary>
        /// This is the only fuel table with four rows, and level 1 is cheap at 50. Going from 10 to
        /// 40 fuel costs 50 + 400 + 1200 = 1650 in total.
        /// </summary>
        public static readonly (float data, int cost)[] FuelTankerLevels = { (10, 0), (20, 50), (30, 400), (40, 1200) };  // fuel capacity
        public static readonly (float data, int cost)[] FuelStartLevels = { (5, 0), (10, 200), (15, 600) };               // fuel at take-off
        public static readonly (float data, int cost)[] FuelAmpliLevels = { (1, 0), (1.25f, 250), (1.5f, 700) };          // barrel multiplier
        /// <summary>
        /// Data 0.5 and 1 are fractional waves. The existing note says 0.5 is added on top.
        /// </summary>
        public static readonly (float data, int cost)[] StartJumpLevels = { (0, 0), (0.5f, 500), (1, 1500) };            // waves skipped at take-off (+0.5)
        public static readonly (float data, int cost)[] PunchingLevels = { (10, 0), (20, 200), (30, 600) };              // coins of a full piggy bank

        /// <summary>Reactor charge refilled by a shield, by shield level row (JumperShield.ReactorChargePerLevel).</summary>
        public static readonly int[] ShieldReactorCharge = { 100, 200, 300 };

        // ---------------------------------------------------------------------------------------
        // Challenges: one for each action, ids 0.. in order (ChallengeManager picks ids at random
        // below the list's count). LevelConstraint is the best wave needed to be offered one;
        // ChallengeManager.Initialise needs three of different actions open at wave 0.

        public static readonly (ChallengeAction action, int level, int threshold, int stars, int gold)[] Challenges =
        {
            (ChallengeAction.LANDING, 0, 20, 1, 100),
            (ChallengeAction.COIN_COLLECTED, 0, 100, 1, 100),
            (ChallengeAction.REACTOR_USED, 0, 10, 1, 100),
            (ChallengeAction.INITIAL_START, 0, 5, 1, 100),
            (ChallengeAction.PERFECT, 0, 3, 2, 150),
            (ChallengeAction.BOT_KILL, 0, 5, 1, 100),
            (ChallengeAction.FUEL_COLLECTED, 0, 10, 1, 100),
            (ChallengeAction.PERFECT_START, 1, 3, 2, 150),
            (ChallengeAction.ASTEROID_DESTROYED, 1, 20, 2, 200),
            (ChallengeAction.BUMPER, 1, 10, 2, 150),
            (ChallengeAction.LOOTBOX, 1, 3, 2, 150),
            (ChallengeAction.MAGNETOR_COLLECTED, 1, 3, 2, 200),
            (ChallengeAction.POWERUP_COLLECTED, 2, 5, 2, 200),
            (ChallengeAction.ONE_RUN_POWERUP_COLLECTED, 2, 2, 3, 300),
            (ChallengeAction.SHIELD_BROKEN, 2, 3, 2, 200),
            (ChallengeAction.PLANETE_DESTROYED, 3, 10, 3, 300),
            (ChallengeAction.ECLATOR_MINE_DESTROY, 4, 10, 3, 300),
        };

        /// <summary>Orbit speed: degrees a second around a planet of scale 1 (Player.initial_speed).</summary>
        public const float OrbitSpeed = 300;

        /// <summary>Eye sprites (EyeRoot.Eyes): the last one stands for "random" (Player.ChangeEyes).</summary>
        public const int EyeCount = 4;

        /// <summary>
        /// Creates a fresh PlayerStatistique on every call and appends one UpgradeInfo per tuple
        /// row to each of its lists. Each list therefore holds as many levels as its array has
        /// rows.
        /// </summary>
        public static PlayerStatistique Statistics()
        {
            return Host.Build.Data<PlayerStatistique>(stats =>
            {
                // Table appends rows and never clears the list. If the asset's list already held
                // entries, the new rows would follow them, and none would get LockLevelZero.
                Table(stats.ReactorPerLevel, UpgradeButtonType.REACTOR, ReactorLevels);
                Table(stats.ReactorAmpliPerLevel, UpgradeButtonType.REACTOR_AMPLI, ReactorAmpliLevels);
                Table(stats.BottlePerLevel, UpgradeButtonType.BOTTLE, BottleLevels);
                // The fourth argument, true, marks only the first appended row as locked. Magnetor
                // gets (0,0) locked, then (8,300), (10,700) and (12,1500) unlocked.
                Table(stats.MagnetorPerLevel, UpgradeButtonType.MAGNETOR, PowerUpLevels, true);
                Table(stats.EclatorPerLevel, UpgradeButtonType.ECLATOR, PowerUpLevels, true);
                Table(stats.DestructorPerLevel, UpgradeButtonType.DESTRUCTOR, PowerUpLevels, true);
                Table(stats.PropulsorPerLevel, UpgradeButtonType.PROPULSOR, PowerUpLevels, true);
                Table(stats.MeteorPerLevel, UpgradeButtonType.METEOR, PowerUpLevels, true);
                Table(stats.EsquivPerLevel, UpgradeButtonType.ESQUIVATOR, PowerUpLevels, true);
                Table(stats.InvadorPerLevel, UpgradeButtonType.INVADOR, PowerUpLevels, true);
                Table(stats.CashMachinMulPerLevel, UpgradeButtonType.BONUS_CASH, CashMachineLevels);
                Table(stats.EnergyDrinkPerLevel, UpgradeButtonType.BONUS_DRINK, EnergyDrinkLevels);
                Table(stats.ShieldPerLevel, UpgradeButtonType.BONUS_SHIELD, ShieldLevels);
                Table(stats.FuelBoostPerLevel, UpgradeButtonType.BONUS_FUEL, FuelBoostLevels);
                Table(stats.RevivePerLevel, UpgradeButtonType.BONUS_REVIVE, ReviveLevels);
                Table(stats.FuelTankerPerLevel, UpgradeButtonType.FUEL_TANKER, FuelTankerLevels);
                Table(stats.FuelStarterPerLevel, UpgradeButtonType.FUEL_START, FuelStartLevels);
                Table(stats.FuelAmplificatorPerLevel, UpgradeButtonType.FUEL_AMPLI, FuelAmpliLevels);
                Table(stats.StartJumpPerLevel, UpgradeButtonType.STARTJUMP, StartJumpLevels);
                Table(stats.PunchingPerLevel, UpgradeButtonType.PUNCHING_LEVEL, PunchingLevels);
            });
        }

        /// <summary>
        /// The lockZero flag is checked against table.Count at each row. Count grows as rows are
        /// added, so at most one row, the first one added to an empty list, carries LockLevelZero.
        /// </summary>
        static void Table(List<UpgradeInfo> table, UpgradeButtonType type, (float data, int cost)[] rows, bool lockZero = false)
        {
            // The tuple is deconstructed by position, so data goes to UpgradeInfo.data and cost
            // goes to Cost. Type repeats the same button type on every row.
            foreach (var (data, cost) in rows)
                table.Add(new UpgradeInfo { Type = type, data = data, Cost = cost, LockLevelZero = lockZero && table.Count == 0 });
        }

        /// <summary>
        /// Creates a new ChallengeManager and appends one ChallengeData per Challenges entry, in
        /// array order.
        /// </summary>
        public static ChallengeManager ChallengeList()
        {
            return Host.Build.Data<ChallengeManager>(manager =>
            {
                // The loop index becomes Id and the number in Definition, so reordering or
                // inserting entries in Challenges renumbers every later challenge.
                for (int id = 0; id < Challenges.Length; id++)
                {
                    var (action, level, threshold, stars, gold) = Challenges[id];
                    // The D3 format pads the id to three digits: id 7 gives "CHALLENGE_007" and id
                    // 16 gives "CHALLENGE_016". Ids of 1000 and above would show four digits.
                    manager.Challenges.Add(new ChallengeData
                    {
                        Definition = "CHALLENGE_" + id.ToString("D3"),
                        Action = action,
                        Id = id,
                        LevelConstraint = level,
                        Datatreshold = threshold,
                        StarReward = stars,
                        RewardGold = gold,
                    });
                }
            });
        }

        // ---------------------------------------------------------------------------------------

        /// <summary>The player prefab. Each part is a child object, as the scripts find them.</summary>
        public static Player Create()
        {
            // Both assets are built once per Create call. The Player holds these same objects by
            // reference.
            PlayerStatistique stats = Statistics();
            ChallengeManager challenges = ChallengeList();

            GameObject prefab = Host.Build.Prefab("Player", go =>
            {
                // The "Player" tag is what other objects use to find the bot, such as
                // PadPunchingBag's Start.
                go.tag = "Player";
                go.layer = LayerMask.NameToLayer("Default");

                // The body is kinematic with no gravity, so it moves only when scripts move it.
                var body = go.AddComponent<Rigidbody2D>();
                body.bodyType = RigidbodyType2D.Kinematic;
                body.gravityScale = 0;
                var collider = go.AddComponent<CircleCollider2D>();
                // This collider is a solid one, with radius 1 in the object's local units. It
                // differs from the trigger ranges on the children.
                collider.radius = 1;
                go.AddComponent<Animator>();
                // The TrailRenderer must be on the root before Trail runs, because Trail looks it
                // up with GetComponent on the player object.
                go.AddComponent<TrailRenderer>();

                // The sprite renderer and the eyes are children of VisualRoot, so transforming
                // VisualRoot moves or scales the whole look without touching the root's collider.
                Transform visualRoot = Host.Build.Obj("VisualRoot", go.transform).transform;
                var renderer = Host.Build.Child<SpriteRenderer>("Renderer", visualRoot);
                EyeRoot eyes = Eyes(visualRoot);

                Add<Player>(go, player =>
                {
                    player.Charac = stats;
                    player.ChallengeManager = challenges;
                    player.Renderer = renderer;
                    player.EyesRenderer = eyes.EyesSpriteRenderer;
                    player.VisualRoot = visualRoot;
                    player.Collider = collider;
                    player.Eyes = eyes;
                    // The List constructor copies the names, so changes to the player's list do
                    // not reach Skins.ProductNames.
                    player.SkinName = new List<string>(Skins.ProductNames);
                    player.initial_speed = OrbitSpeed;

                    player.DefaultMagnetor = DefaultMagnetor(go);
                    player.Launcher = Child<PadLauncher>("Launcher", go.transform, l => l.GaugeSpeed = 1.5f);
                    player.Reactor = Reactor(go);
                    // ReactorTarget is built as its own prefab rather than as a child. Only its
                    // GameObject is stored.
                    player.reactorTarget = Host.Build.Prefab<ReactorTarget>("ReactorTarget").gameObject;
                    player.m_miniReactorUI = Host.Build.Child<ReactorUIPastille>("ReactorUIPastille", go.transform);
                    player.Bottle = Host.Build.Child<OxygenBottle>("Bottle", go.transform);
                    // Child with a callback configures the component after creation. Here the
                    // tanker gets its battery follower pattern.
                    player.Tanker = Child<FuelTanker>("Tanker", go.transform, t => t.BatteryFollower = Patterns.BatteryFollower());
                    player.WorldUIPrefab = UIPrefabs.WorldEnter();
                    // BurstRadius is 10. The charge list is copied from ShieldReactorCharge, so
                    // its entries line up with ShieldLevels' data indices.
                    player.Shield = Child<JumperShield>("Shield", go.transform, s =>
                    {
                        s.BurstRadius = 10;
                        s.ReactorChargePerLevel = new List<int>(ShieldReactorCharge);
                    });
                    player.CashMachine = Host.Build.Child<CashMachine>("CashMachine", go.transform);

                    player.JumpFeedback = Fx("JumpFeedback");
                    player.HyperJumpFeedback = Fx("HyperJumpFeedback");
                    player.HyperLandFeedback = Fx("HyperLandFeedback");
                    // Trail reads the root TrailRenderer added earlier and builds its own child
                    // particle systems.
                    player.PlayerTrail = Trail(go);
                    player.FeetPosition = Host.Build.Obj("FeetPosition", go.transform).transform;
                    player.HitFeedbacks = new[] { Fx("HitFeedback") };
                    player.Death_Particle = Fx("DeathParticle");
                    player.PowerUpBurstFX = Fx("PowerUpBurstFX");
                    player.PerfectFeedback = Child<CoinPerfectFeedback>("PerfectFeedback", go.transform, f => f.Coin = Patterns.CoinPrefab());
                });
            });
            // The prefab's root Player component is returned, so callers reach the whole prefab
            // through it.
            return prefab.GetComponent<Player>();
        }

        static EyeRoot Eyes(Transform visualRoot)
        {
            var eyes = Host.Build.Child<EyeRoot>("Eyes", visualRoot);
            // Sprites(EyeCount) supplies 4 eye sprites, and index 3 is the one Player.ChangeEyes
            // treats as random.
            eyes.Eyes = Sprites(EyeCount);
            return eyes;
        }

        /// <summary>The magnetor every bot carries: a trigger around the bot that draws coins in (Magnetor.IsInfinit).</summary>
        static Magnetor DefaultMagnetor(GameObject player)
        {
            GameObject go = Host.Build.Obj("DefaultMagnetor", player.transform);
            // Its own body, so that its trigger reports to the magnetor alone.
            var body = go.AddComponent<Rigidbody2D>();
            body.bodyType = RigidbodyType2D.Kinematic;
            body.gravityScale = 0;
            var range = go.AddComponent<CircleCollider2D>();
            range.isTrigger = true;
            // The trigger radius is 6 units around the bot, much wider than the body collider's
            // radius of 1.
            range.radius = 6;
            return Add<Magnetor>(go, m =>
            {
                m.PowerType = PowerUpType.Magnetor;
                // The magnetor carries the Magnetor power type and is marked infinite.
                m.IsInfinit = true;
            });
        }

        static MicroReactor Reactor(GameObject player)
        {
            return Child<MicroReactor>("Reactor", player.transform, r =>
            {
                r.ReactorForce = 30;
                // The component's own MaxReactorCharge is set to 3. The ReactorLevels table
                // carries per-level values separately.
                r.MaxReactorCharge = 3;
                r.ReactorChargeFollower = Patterns.ReactorChargeFollower();
                r.MiniReactorBurst = Fx("MiniReactorBurst");
                // The offset places the reactor 0.5 right of and 2 below the bot's origin, in
                // local units.
                r.Offset = new Vector3(0.5f, -2, 0);
            });
        }

        /// <summary>
        /// The trail and its presets by stat (PlayerTrail.ChangeTrailStat): 0 on the pad, 1 landed,
        /// 2 jumping, 3 hyper jump.
        /// </summary>
        static PlayerTrail Trail(GameObject player)
        {
            var trail = Host.Build.Child<PlayerTrail>("PlayerTrail", player.transform);
            // These field names are plain strings, so they must match PlayerTrail's private fields
            // exactly; a rename there breaks this assignment.
            SetField(trail, "trailRenderer", player.GetComponent<TrailRenderer>());
            var systems = new[]
            {
                Host.Build.Child<ParticleSystem>("Sparks", trail),
                Host.Build.Child<ParticleSystem>("Flames", trail),
            };
            // The order fixes the particle indices: 0 is Sparks and 1 is Flames. The which arrays
            // below use these same indices.
            SetField(trail, "pSystems", systems);

            // BindingFlags.NonPublic only finds TrailParams while it stays a non-public nested
            // type. Otherwise paramsType is null and the next line throws.
            Type paramsType = typeof(PlayerTrail).GetNestedType("TrailParams", System.Reflection.BindingFlags.NonPublic);
            // The array length of 4 matches the four rows, one per trail stat from 0 to 3.
            var presets = Array.CreateInstance(paramsType, 4);
            var rows = new (bool trail, float scale, float time, bool particles, bool[] which)[]
            {
                (false, 0, 0, false, new[] { false, false }),
                (true, 0.3f, 0.2f, false, new[] { false, false }),
                (true, 0.5f, 0.4f, true, new[] { true, false }),
                (true, 0.8f, 0.6f, true, new[] { true, true }),
            };
            // For example, row 2 (jumping) turns the trail on at scale 0.5 for 0.4 s and plays
            // Sparks only. Row 3 plays both Sparks and Flames.
            for (int i = 0; i < rows.Length; i++)
            {
                // Fields are set on this object before SetValue. If TrailParams is a struct,
                // SetValue copies the boxed value into the array, so later edits would not reach
                // it.
                object preset = Activator.CreateInstance(paramsType);
                SetField(preset, "enableTrail", rows[i].trail);
                SetField(preset, "trailScale", rows[i].scale);
                SetField(preset, "trailTime", rows[i].time);
                SetField(preset, "playParticles", rows[i].particles);
                SetField(preset, "particlesToPlay", rows[i].which);
                presets.SetValue(preset, i);
            }
            // The finished typed array is assigned last, after all four presets are filled.
            SetField(trail, "trailParams", presets);
            return trail;
        }
    }
}
