using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using static Host.Assets.LevelAssets;

namespace Host.Assets
{
    /// <summary>
    /// What a level is made of: the game bricks of the PatternManager (planets, ship, enemies,
    /// collectibles), the patterns that place them, the power-up prefabs, and the design data of the
    /// waves (LevelControler.Waves, DailyChallengeWave). Positions are in world units, y up, from the
    /// pattern's origin; the camera shows about 17 x 30 units.
    /// </summary>
    public static class Patterns
    {
        // ---------------------------------------------------------------------------------------
        // Indices into the PatternManager lists (PlanetInfo.ID, MobModuleInfo.ID, PatternModuleInfo.ID).

        public const int PlanetNormal = 0, PlanetSmall = 1, PlanetBursting = 2;
        /// <summary>PlanetInfo.ID of the ship in the ship pattern (LevelControler.InstanciateShip).</summary>
        public const int ShipId = 100;
        public const int EnemyMine = 0;
        /// <summary>CollectibleList: 0 coin (also LevelControler.SpawnCoin), 2 fuel barrel (read at Start,
        /// swapped for 6 in the daily challenge), 6 daily collectible.</summary>
        public const int Coin0 = 0, ReactorRefill = 1, FuelBarrel = 2, PowerUpGift3 = 3, LootboxItem = 4, ReactorCharge = 5, DailyItem = 6;

        public const float FuelPerBarrel = 15;

        // ---------------------------------------------------------------------------------------
        // The waves of the endless run: one pattern difficulty per slot, coin value, fuel slots,
        // and the asteroid belt crossed in the hyper jump to the next wave.

        public static readonly (int[] difficulties, int coinValue, float maxFuel, int meteorPerLine, float fuelPerAsteroid, int beltCount, int goldPerLine)[] Waves =
        {
            (new[] { 0, 0, 1, 1, 2 }, 1, 1, 10, 2, 5, 1),
            (new[] { 0, 1, 1, 2, 2, 2 }, 2, 2, 10, 3, 6, 2),
            (new[] { 1, 1, 2, 2, 2, 2 }, 3, 2, 10, 4, 8, 2),
            // The encounter waves (Encounters): its pattern then the ship; its pattern then the boss.
            (new[] { Encounters.EncounterDifficulty, Encounters.EncounterDifficulty }, 3, 0, 10, 3, 3, 2),
            (new[] { Encounters.EncounterDifficulty }, 3, 0, 10, 3, 3, 2),
        };

        /// <summary>The daily challenge's run: a difficulty range per slot; 1 or 2 slots get collectibles.</summary>
        public static readonly (int min, int max)[] DailyDifficulties = { (0, 0), (0, 1), (1, 1), (1, 2), (2, 2), (2, 2) };
        public const int DailyMinCollectible = 1, DailyMaxCollectible = 3;

        public static List<Wave> WaveList()
        {
            var list = new List<Wave>();
            foreach (var w in Waves)
            {
                list.Add(new Wave
                {
                    Difficulties = new List<int>(w.difficulties),
                    CoinValue = w.coinValue,
                    maxFuel = w.maxFuel,
                    MeteorPerLine = w.meteorPerLine,
                    FuelRemovedPerAsteroid = w.fuelPerAsteroid,
                    BeltCount = w.beltCount,
                    GoldPerLine = w.goldPerLine,
                });
            }
            return list;
        }

        public static DailyChallengeWave DailyWave()
        {
            var wave = new DailyChallengeWave
            {
                Difficulties = new List<DailyChallengeDifficultyRange>(),
                minCollectible = DailyMinCollectible,
                maxCollectible = DailyMaxCollectible,
            };
            foreach (var (min, max) in DailyDifficulties)
                wave.Difficulties.Add(new DailyChallengeDifficultyRange { MinDifficulty = min, MaxDifficulty = max });
            return wave;
        }

        // ---------------------------------------------------------------------------------------
        // Pattern layouts. A planet is (brick, x, y); coins run in a line between two points; items
        // are (collectible, x, y); mobs (enemy, x, y). Every pattern ends at its length.

        struct Layout
        {
            public string Name;
            public int Difficulty;
            public BonusType Bonus;
            public PowerUpType Power;
            public float Length;
            public (int id, float x, float y)[] Planets;
            public (float x, float y)[] Coins;
            public (int id, float x, float y)[] Items;
            public (int id, float x, float y)[] Mobs;
            public Action<PatternInfo> Extra;
            /// <summary>No EndPatterTrigger: crossing its end calls for no next pattern.</summary>
            public bool Last;
        }

        static readonly Layout[] Layouts =
        {
            new Layout { Name = "Easy_0", Difficulty = 0, Length = 60,
                Planets = new[] { (PlanetNormal, 0f, 10f), (PlanetNormal, -5f, 32f), (PlanetNormal, 4f, 52f) },
                Coins = new[] { (0f, 16f), (-4f, 26f) } },
            new Layout { Name = "Easy_1", Difficulty = 0, Length = 60,
                Planets = new[] { (PlanetNormal, 0f, 10f), (PlanetSmall, 6f, 30f), (PlanetNormal, -2f, 50f) },
                Coins = new[] { (1f, 16f), (5f, 24f) } },
            // Beside the bursting planet, a way up by the bumpers: the manual one holds the bot until a tap,
            // the automatic one throws it on through a recharger; the camera looks further up meanwhile.
            new Layout { Name = "Medium_0", Difficulty = 1, Length = 65,
                Planets = new[] { (PlanetNormal, 0f, 10f), (PlanetBursting, -6f, 32f), (PlanetNormal, 3f, 55f), (Bumpers.Manual, 10f, 30f), (Bumpers.Auto, 10f, 42f) },
                Coins = new[] { (-1f, 16f), (-5f, 26f) },
                Items = new[] { (ReactorRefill, 7f, 47.5f) },
                Mobs = new[] { (EnemyMine, 4f, 40f) },
                Extra = p =>
                {
                    Aim(p, Bumpers.Auto, new Vector3(3, 55, 0));
                    CameraZone(p, new Vector3(10, 36, 0), new Vector2(6, 26), new Vector3(0, 10, 0), 20);
                } },
            new Layout { Name = "Hard_0", Difficulty = 2, Length = 70,
                Planets = new[] { (PlanetSmall, 0f, 10f), (PlanetBursting, 6f, 35f), (PlanetSmall, -4f, 60f) },
                Coins = new[] { (1f, 18f), (5f, 28f) },
                Mobs = new[] { (EnemyMine, -3f, 25f), (EnemyMine, 0f, 48f) } },

            new Layout { Name = "Fuel_0", Difficulty = 0, Bonus = BonusType.FUEL, Length = 60,
                Planets = new[] { (PlanetNormal, 0f, 10f), (PlanetNormal, -4f, 32f), (PlanetNormal, 4f, 52f) },
                Items = new[] { (FuelBarrel, -1f, 20f), (FuelBarrel, -3f, 25f), (FuelBarrel, 1f, 42f) } },
            new Layout { Name = "Fuel_1", Difficulty = 1, Bonus = BonusType.FUEL, Length = 65,
                Planets = new[] { (PlanetNormal, 0f, 10f), (PlanetBursting, 5f, 33f), (PlanetNormal, -3f, 55f) },
                Items = new[] { (FuelBarrel, 2f, 20f), (FuelBarrel, 4f, 25f), (FuelBarrel, 1f, 44f) },
                Mobs = new[] { (EnemyMine, -5f, 40f) } },

            new Layout { Name = "PowerUp_0", Difficulty = 0, Bonus = BonusType.POWERUP, Length = 60,
                Planets = new[] { (PlanetNormal, 0f, 10f), (PlanetNormal, 0f, 50f) },
                Items = new[] { (PowerUpGift3, 0f, 30f) } },
        };

        /// <summary>The patterns played while a power-up runs (one each, difficulty 0): lots of coins.</summary>
        static readonly PowerUpType[] PowerPatterns =
            { PowerUpType.Magnetor, PowerUpType.Destructor, PowerUpType.Propulsor, PowerUpType.esquivator }; // Meteor, Eclator, Invador: Encounters

        // ---------------------------------------------------------------------------------------

        /// <summary>The level's PatternManager, on its own object under the level controller.</summary>
        public static PatternManager Manager(Transform parent)
        {
            var manager = Build.Child<PatternManager>("Patterns", parent);
            manager.PatternFolder = "Patterns";

            manager.PlanetList.Add(NewPlanet("Planet", 5, PlanetType.Normal));
            manager.PlanetList.Add(NewPlanet("PlanetSmall", 3, PlanetType.Normal));
            manager.PlanetList.Add(NewPlanet("PlanetBursting", 4, PlanetType.Bursting));
            manager.PlanetList.Add(Bumpers.Create(true));
            manager.PlanetList.Add(Bumpers.Create(false));
            manager.Ship = NewShip();
            manager.EnemyList.Add(Mine());

            manager.CollectibleList.Add(CoinPrefab().gameObject);
            manager.CollectibleList.Add(ReactorRechargerPrefab());
            manager.CollectibleList.Add(FuelBarrelPrefab());
            manager.CollectibleList.Add(PowerUpGiftPrefab());
            manager.CollectibleList.Add(LootboxPrefab());
            manager.CollectibleList.Add(ReactorChargeFollower().gameObject);
            manager.CollectibleList.Add(DailyCollectible());

            foreach (Layout layout in Layouts)
                manager.Patterns.Add(Pattern(layout));
            foreach (PowerUpType power in PowerPatterns)
                manager.Patterns.Add(Pattern(new Layout
                {
                    Name = power + "_0", Difficulty = 0, Power = power, Length = 60,
                    Planets = new[] { (PlanetNormal, 0f, 12f), (PlanetNormal, 0f, 50f) },
                    Coins = new[] { (-4f, 20f), (4f, 40f) },
                }));

            manager.PowerUpPattern = Pattern(new Layout
            {
                Name = "PowerUpStart", Length = 40,
                Planets = new[] { (PlanetNormal, 0f, 30f) },
                Items = new[] { (PowerUpGift3, 0f, 15f) },
            });
            manager.ShipPattern = Pattern(new Layout
            {
                Name = "ShipPattern", Length = 40,
                Planets = new[] { (PlanetNormal, 0f, 10f), (ShipId, 0f, 35f) },
            });
            manager.MeteorPattern = Encounters.MeteorPattern();
            manager.CreditPattern = Encounters.CreditPattern();
            Encounters.AddTo(manager);
            return manager;
        }

        /// <summary>
        /// The tutorial's pattern (LevelControler.DebugInfo in the Tuto scene), before the ship that the level
        /// places after it. The bot's input is locked except while a tip shows, so the tap that closes a tip is
        /// the bot's one move: 0 (jump) and 1 (fuel) sit on the orbits of planets 1 and 2, with fuel between;
        /// 2 (reactor) stops the jump from planet 2, and its dash goes to planet 3, which bursts after half a
        /// turn and throws the bot on through a recharger; 3 (death) empties the bottle in that flight, beside
        /// the ship, and its dash lands the bot on the ship.
        /// </summary>
        public static PatternInfo Tutorial()
        {
            return Pattern(new Layout
            {
                Name = "Tuto", Length = 80, Last = true, // LandOnShip keeps the last pattern only: the ship's
                Planets = new[] { (PlanetNormal, 0f, 10f), (PlanetNormal, 0f, 40f), (PlanetBursting, -6f, 70f) },
                Items = new[] { (FuelBarrel, 0f, 25f), (FuelBarrel, 0f, 28f), (FuelBarrel, 0f, 31f), (ReactorRefill, -13f, 83f) },
                Extra = p =>
                {
                    TutoTrigger(p, 0, new Vector3(0, 16, 0));
                    TutoTrigger(p, 1, new Vector3(0, 46, 0));
                    TutoTrigger(p, 2, new Vector3(-4, 60, 0));
                    TutoTrigger(p, 3, new Vector3(-20, 108, 0));
                },
            });
        }

        /// <summary>The tutorial's pattern while a power-up runs (LevelControler.DebugInfo_powerUp).</summary>
        public static PatternInfo TutorialPowerUp()
        {
            return Pattern(new Layout
            {
                Name = "TutoPowerUp", Length = 60,
                Planets = new[] { (PlanetNormal, 0f, 12f), (PlanetNormal, 0f, 50f) },
                Coins = new[] { (0f, 20f), (0f, 40f) },
            });
        }

        static void TutoTrigger(PatternInfo pattern, int id, Vector3 position)
        {
            Build.Add<TutoCollider>(Zone(pattern, "TutoCollider" + id, position, new Vector2(40, 2))).ID = id;
        }

        /// <summary>A camera zone (CameraTrigger): a bot that enters it is followed from <paramref name="offset"/> away, zoomed to <paramref name="zoom"/>.</summary>
        static void CameraZone(PatternInfo pattern, Vector3 position, Vector2 size, Vector3 offset, float zoom)
        {
            Add<CameraTrigger>(Zone(pattern, "CameraTrigger", position, size), c =>
            {
                c.TriggerType = CameraTriggerType.Player;
                c.Offset = offset;
                c.UseZoom = true;
                c.CameraZoom = zoom;
            });
        }

        /// <summary>Turns the pattern's bricks of that id (bumpers) to push the bot towards a point.</summary>
        static void Aim(PatternInfo pattern, int id, Vector3 towards)
        {
            foreach (PlanetInfo info in pattern.PlanetRoot.GetComponentsInChildren<PlanetInfo>())
            {
                if (info.ID != id)
                    continue;
                Vector3 way = towards - info.transform.localPosition;
                info.transform.localRotation = Quaternion.Euler(0, 0, Mathf.Atan2(-way.x, way.y) * Mathf.Rad2Deg);
            }
        }

        /// <summary>A trigger box on the pattern, crossed by the bot.</summary>
        static GameObject Zone(PatternInfo pattern, string name, Vector3 position, Vector2 size)
        {
            GameObject go = Build.Obj(name, pattern);
            go.transform.localPosition = position;
            var box = go.AddComponent<BoxCollider2D>();
            box.isTrigger = true;
            box.size = size;
            return go;
        }

        /// <summary>One pattern prefab from its layout; the level reads the roots and replaces the markers.</summary>
        static PatternInfo Pattern(Layout layout)
        {
            return Build.Prefab<PatternInfo>(layout.Name, pattern =>
            {
                pattern.Difficulty = layout.Difficulty;
                pattern.Bonus = layout.Bonus;
                pattern.PowerType = layout.Power;
                pattern.Flippable = true;

                pattern.EndTarget.localPosition = new Vector3(0, layout.Length, 0);
                if (!layout.Last)
                {
                    var end = pattern.EndTarget.gameObject.AddComponent<BoxCollider2D>();
                    end.isTrigger = true;
                    end.size = new Vector2(80, 2);
                    Build.Add<EndPatterTrigger>(pattern.EndTarget.gameObject);
                }

                int n = 0;
                foreach (var (id, x, y) in layout.Planets ?? new (int, float, float)[0])
                {
                    var info = Build.Child<PlanetInfo>("Planet" + n++, pattern.PlanetRoot.transform);
                    info.ID = id;
                    info.transform.localPosition = new Vector3(x, y, 0);
                    info.CameraZoom = 15;
                    if (id == Bumpers.Auto || id == Bumpers.Manual)
                    {
                        info.SetCameraTargetable = false; // a bumper leaves the camera on the bot
                        info.DistanceModifier = Bumpers.DistanceModifier;
                    }
                }

                if (layout.Coins != null)
                {
                    // A line of six coins, the last of which makes a perfect line.
                    Vector3 from = new Vector3(layout.Coins[0].x, layout.Coins[0].y, 0);
                    Vector3 to = new Vector3(layout.Coins[1].x, layout.Coins[1].y, 0);
                    for (int i = 0; i < 6; i++)
                    {
                        var coin = Build.Child<CoinModuleInfo>("Coin" + i, pattern.CoinRoot.transform);
                        coin.ID = Coin0;
                        coin.CoinID = i;
                        coin.PatternID = 0;
                        coin.transform.localPosition = Vector3.Lerp(from, to, i / 5f);
                    }
                }

                n = 0;
                foreach (var (id, x, y) in layout.Items ?? new (int, float, float)[0])
                {
                    var item = Build.Child<PatternModuleInfo>("Item" + n++, pattern.CoinRoot.transform);
                    item.ID = id;
                    item.transform.localPosition = new Vector3(x, y, 0);
                }

                n = 0;
                foreach (var (id, x, y) in layout.Mobs ?? new (int, float, float)[0])
                {
                    var mob = Build.Child<MobModuleInfo>("Mob" + n, pattern.MobRoot.transform);
                    mob.ID = id;
                    mob.MobID = n++;
                    mob.PatternID = 0;
                    mob.transform.localPosition = new Vector3(x, y, 0);
                }

                layout.Extra?.Invoke(pattern);
            });
        }

        // ---------------------------------------------------------------------------------------
        // Game bricks.

        /// <summary>A planet: a solid circle the bot lands on, its sprite and its gravity field.</summary>
        static Planet NewPlanet(string name, float size, PlanetType style)
        {
            return Build.Prefab(name, go =>
            {
                go.tag = "Planet";
                go.transform.localScale = Vector3.one * size;
                go.AddComponent<CircleCollider2D>().radius = 1;
                Build.Child<SpriteRenderer>("Visual", go.transform);
                Build.Child<Animator>("Animator", go.transform);
                Gravity(go.transform);
                Add<Planet>(go, p =>
                {
                    p.FillCharge = 50;
                    p.DistanceWeigt = 100;
                    p.PlanetStyle = style;
                    p.Targetable = true;
                    p.TextureID = 0;
                    p.BreakAngle = style == PlanetType.Bursting ? 180 : 0;
                    p.BurstFX = Fx("PlanetBurst");
                });
            }).GetComponent<Planet>();
        }

        static void Gravity(Transform planet)
        {
            GameObject field = Build.Obj("Gravity", planet);
            field.tag = "Gravity";
            var trigger = field.AddComponent<CircleCollider2D>();
            trigger.isTrigger = true;
            trigger.radius = 2;
            var gravity = Build.Add<PlanetGravity>(field);
            gravity.GravityIntensity = 0.05f;
            gravity.NearGravityIntensity = 0.2f;
        }

        /// <summary>The ship that ends a wave: the bot lands on its pad and hyper jumps from there.</summary>
        static Ship NewShip()
        {
            return Build.Prefab("Ship", go =>
            {
                go.tag = "Planet";
                go.transform.localScale = Vector3.one * 6;
                go.AddComponent<CircleCollider2D>().radius = 1;
                Build.Child<SpriteRenderer>("Visual", go.transform);
                Add<Ship>(go, ship =>
                {
                    ship.FillCharge = 100;
                    ship.Targetable = true;
                    ship.TextureID = -1;
                    ship.BurstFX = Fx("ShipBurst");
                });
                go.GetComponent<Ship>().LaunchingPad.localPosition = new Vector3(0, 1.2f, 0);
            }).GetComponent<Ship>();
        }

        /// <summary>A floating mine: touching it kills the bot (or breaks its shield).</summary>
        static BaseEnemy Mine()
        {
            return Build.Prefab("Mine", go =>
            {
                go.tag = "Pickmob";
                var trigger = go.AddComponent<CircleCollider2D>();
                trigger.isTrigger = true;
                trigger.radius = 1.5f;
                Build.Child<SpriteRenderer>("Visual", go.transform);
                Add<BaseEnemy>(go, mob =>
                {
                    mob.KillReason = KillReason.MOB;
                    mob.BurstFX = Fx("MineBurst");
                });
            }).GetComponent<BaseEnemy>();
        }

        /// <summary>A collectible that flies to the bot once attracted (coins, charges, batteries).</summary>
        static T Follower<T>(string name, float speed) where T : CollectibleFollower
        {
            return Build.Prefab(name, go =>
            {
                var box = go.AddComponent<BoxCollider2D>();
                box.isTrigger = true;
                box.size = new Vector2(1.5f, 1.5f);
                Add<T>(go, f =>
                {
                    f.AttractionSpeed = speed;
                    f.FeedbackRecoted = Fx(name + "Feedback");
                });
            }).GetComponent<T>();
        }

        public static Coin CoinPrefab() => Follower<Coin>("Coin", 30);

        public static CollectibleFollower ReactorChargeFollower() => Follower<ReactorChargeCollectible>("ReactorCharge", 30);

        public static CollectibleFollower BatteryFollower() => Follower<CollectibleFollower>("Battery", 30);

        static GameObject Pickup<T>(string name, Action<T> preset) where T : Component
        {
            return Build.Prefab(name, go =>
            {
                var trigger = go.AddComponent<CircleCollider2D>();
                trigger.isTrigger = true;
                trigger.radius = 1.5f;
                Build.Child<SpriteRenderer>("Visual", go.transform);
                Add(go, preset);
            });
        }

        static GameObject ReactorRechargerPrefab() => Pickup<ReactorRecharger>("ReactorRecharger", r =>
        {
            r.ReactorCharge = 100;
            r.SoundName = "event:/SD/Bot/SFX_Bot_Energy_PickUp_01";
            r.CollectFeedback = Fx("ReactorRechargerFeedback");
        });

        static GameObject FuelBarrelPrefab() => Pickup<Fuel_Barrel>("Fuel_Barrel", f =>
        {
            f.FuelAmount = FuelPerBarrel;
            f.CollectFeedback = Fx("FuelFeedback");
        });

        static GameObject LootboxPrefab() => Pickup<Lootbox>("Lootbox", l =>
        {
            l.SoundName = "event:/SD/Bot/SFX_Bot_Coin_PickUp_01";
            l.CollectFeedback = Fx("LootboxFeedback");
        });

        static GameObject DailyCollectible() => Pickup<Daily_Collectible>("Daily_Collectible", d => d.CollectFeedback = Fx("DailyFeedback"));

        /// <summary>
        /// The power-up pickup: it offers the power-up the player should get next, by its type among
        /// the power-up prefabs; an animation's events (TakeOff, OnShuttleDestroy) carry on the pickup.
        /// </summary>
        static GameObject PowerUpGiftPrefab() => Pickup<PowerUpGift>("PowerUpGift", gift =>
        {
            gift.CollectEffect = Build.Child<Animator>("CollectEffect", gift.transform);
            Add<PowerUpAnimatorListener>(gift.CollectEffect.gameObject, l => l.Provider = gift); // its animation events
            gift.CollectEffect.AddEvent("Collect", 1f, nameof(PowerUpAnimatorListener.TakeOff));            // the shuttle lifts off
            gift.CollectEffect.AddEvent("Destroy", 0.5f, nameof(PowerUpAnimatorListener.OnShuttleDestroy)); // it blows up out of sight
            gift.TutoCanvas = UIPrefabs.PowerUpCard();
            gift.PowerUps = new List<PowerupToGO>();
            foreach (BasePowerUP power in PowerUps().Concat(Encounters.PowerUps()))
                gift.PowerUps.Add(new PowerupToGO { Type = power.PowerType, powerUpObj = power });
        });

        /// <summary>The power-up prefabs, as the bot carries them while they run.</summary>
        public static List<BasePowerUP> PowerUps()
        {
            return new List<BasePowerUP>
            {
                PowerUp<Magnetor>(PowerUpType.Magnetor, m =>
                {
                    var range = m.gameObject.AddComponent<CircleCollider2D>();
                    range.isTrigger = true;
                    range.radius = 12;
                }),
                PowerUp<Destructor>(PowerUpType.Destructor, d => d.ImpactFX = Fx("DestructorImpact")),
                PowerUp<Propulsor>(PowerUpType.Propulsor, null),
                PowerUp<BasePowerUP>(PowerUpType.Meteor, null),
                PowerUp<Esquivator>(PowerUpType.esquivator, null),
            };
        }

        static BasePowerUP PowerUp<T>(PowerUpType type, Action<T> extra) where T : BasePowerUP
        {
            return Build.Prefab(type.ToString(), go =>
            {
                var body = go.AddComponent<Rigidbody2D>();
                body.bodyType = RigidbodyType2D.Kinematic;
                body.gravityScale = 0;
                T power = Add<T>(go, p =>
                {
                    p.PowerType = type;
                    p.Visual = Build.Child<PowerUPVisual>("Visual", go.transform);
                });
                extra?.Invoke(power);
            }).GetComponent<BasePowerUP>();
        }

        /// <summary>An asteroid of the hyper-jump belt (HyperJumpAsteroidManager.AsteroidPrefab).</summary>
        public static GameObject Asteroid()
        {
            return Build.Prefab("Asteroid", go =>
            {
                var visual = go.AddComponent<SpriteRenderer>();
                var trigger = go.AddComponent<CircleCollider2D>();
                trigger.isTrigger = true;
                trigger.radius = 2;
                var asteroid = Add<HyperJumpAsteroid>(go, a =>
                {
                    a._asteroidVisual = visual;
                    a.RandomSprites = Sprites(3);
                    a.ImpactFX = Fx("AsteroidImpact");
                });
                Build.Add<HyperjumpAsteroidCollided>(go).HyperJumpAsteroid = asteroid;
            });
        }
    }
}
