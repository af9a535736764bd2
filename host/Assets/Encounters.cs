using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using static Host.Assets.LevelAssets;

namespace Host.Assets
{
    /// <summary>
    /// What the bot meets on the way beyond planets and coins: the enemies of the PatternManager
    /// (Pike, moving mob, propulsor mob, laser pair) with a kill zone and a lootbox in the encounter
    /// pattern of the last two waves (the first ends with the ship, the second with the boss); the
    /// Eclator and Invador power-ups with their mine patterns; the meteor power-up's pattern with its
    /// timing meteor; the final boss in the MeteorPattern and the credits in the CreditPattern.
    /// </summary>
    public static class Encounters
    {
        /// <summary>EnemyList indices after the mine (0): MobModuleInfo.ID.</summary>
        public const int EnemyPike = 1, EnemyMover = 2, EnemyPropulsor = 3, EnemyLaser = 4;
        /// <summary>The encounter pattern's difficulty: only the last two waves (Patterns.Waves) use it.</summary>
        public const int EncounterDifficulty = 3;

        /// <summary>The boss: life (MegaMeteor key default), life taken by a strike, fuel burnt a second.</summary>
        public const int BossLife = 500, BossStrike = 50;
        public const float BossFuelPerSecond = 1, BossStrikeDelay = 0.2f;

        /// <summary>The meteor of the meteor power-up: distances of PERFECT, GOOD, OK; fuel and coins of each.</summary>
        public static readonly (float threshold, float fuel, int gold)[] MeteorRewards = { (3, 3, 5), (7, 2, 3), (12, 1, 1) };

        /// <summary>The credits: job, name, a bot picture or not, title or not.</summary>
        public static readonly (string job, string name, bool bot, bool title)[] Credits =
        {
            ("Thanks for playing", "", false, true),
            ("Game design", "The design team", true, false),
            ("Programming", "The code team", true, false),
            ("Art", "The art team", false, false),
            ("Sound", "The sound team", false, false),
        };

        public static void AddTo(PatternManager manager)
        {
            manager.EnemyList.Add(Enemy<Pike>("Pike", KillReason.MOB, "Death_Ennemy", null));
            manager.EnemyList.Add(Enemy<MobMoving>("MobMoving", KillReason.MOBMOVE, "Death_Ennemy", m =>
            {
                m.Speed = 0.5f;
                m.Reactors = new List<GameObject> { Side("ReactorLeft", m, -1), Side("ReactorRight", m, 1) };
            }));
            manager.EnemyList.Add(Enemy<PropulsorMobs>("PropulsorMob", KillReason.BIGMOB, "Death_Ennemy", m =>
            {
                m.Speed = 3;
                m.VerticalSpeed = 0;
                m.MaxXDist = 6;
            }));
            manager.EnemyList.Add(Enemy<LaserMob>("LaserMob", KillReason.LASER, "Death_Laser", Laser));

            manager.Patterns.Add(Encounter());
            manager.Patterns.Add(MinePattern("Eclator_0", PowerUpType.Eclator));
            manager.Patterns.Add(MinePattern("invador_0", PowerUpType.invador));
            manager.Patterns.Add(MeteorPowerPattern());
        }

        // ---------------------------------------------------------------------------------------
        // Enemies.

        static T Enemy<T>(string name, KillReason reason, string deathTrigger, Action<T> extra) where T : BaseEnemy
        {
            return Build.Prefab(name, go =>
            {
                go.tag = "Pickmob";
                var trigger = go.AddComponent<CircleCollider2D>();
                trigger.isTrigger = true;
                trigger.radius = 1.5f;
                Build.Child<SpriteRenderer>("Visual", go.transform);
                Add<T>(go, mob =>
                {
                    mob.KillReason = reason;
                    mob.death_Trigger = deathTrigger;
                    mob.BurstFX = Fx(name + "Burst");
                    extra?.Invoke(mob);
                });
            }).GetComponent<T>();
        }

        static GameObject Side(string name, Component parent, float x)
        {
            GameObject go = Build.Obj(name, parent.transform);
            go.transform.localPosition = new Vector3(x, 0, 0);
            return go;
        }

        /// <summary>The beam to the next laser of its group: a trigger from this mob along its y axis, scaled by Build.</summary>
        static void Laser(LaserMob mob)
        {
            GameObject beam = Build.Obj("LaserTrigger", mob.transform);
            beam.tag = "Pickmob";
            var box = beam.AddComponent<BoxCollider2D>();
            box.isTrigger = true;
            box.size = new Vector2(0.6f, 1);
            box.offset = new Vector2(0, -0.5f);
            Build.Child<LineRenderer>("Beam", beam.transform);
            Build.Add<LaserCollider>(beam).Parent = mob;
            mob.LaserTrigger = beam;
        }

        // ---------------------------------------------------------------------------------------
        // Patterns.

        static PatternInfo Pattern(string name, int difficulty, PowerUpType power, float length, bool flippable, Action<PatternInfo> fill)
        {
            return Build.Prefab<PatternInfo>(name, pattern =>
            {
                pattern.Difficulty = difficulty;
                pattern.PowerType = power;
                pattern.Flippable = flippable;
                pattern.EndTarget.localPosition = new Vector3(0, length, 0);
                var end = pattern.EndTarget.gameObject.AddComponent<BoxCollider2D>();
                end.isTrigger = true;
                end.size = new Vector2(80, 2);
                Build.Add<EndPatterTrigger>(pattern.EndTarget.gameObject);
                fill(pattern);
            });
        }

        static void Planet(PatternInfo pattern, float x, float y)
        {
            var info = Build.Child<PlanetInfo>("Planet", pattern.PlanetRoot.transform);
            info.ID = Patterns.PlanetNormal;
            info.transform.localPosition = new Vector3(x, y, 0);
            info.CameraZoom = 15;
        }

        /// <summary>A mob of a group: lasers link MobId n to n + 1 of their group, movers travel between ids 1 and 2.</summary>
        static void Mob(PatternInfo pattern, int enemy, int group, int id, float x, float y)
        {
            var mob = Build.Child<MobModuleInfo>("Mob" + group + "_" + id, pattern.MobRoot.transform);
            mob.ID = enemy;
            mob.PatternID = group;
            mob.MobID = id;
            mob.transform.localPosition = new Vector3(x, y, 0);
        }

        static void Item(PatternInfo pattern, int item, float x, float y)
        {
            var info = Build.Child<PatternModuleInfo>("Item", pattern.CoinRoot.transform);
            info.ID = item;
            info.transform.localPosition = new Vector3(x, y, 0);
        }

        static void Coins(PatternInfo pattern, float x, float y0, float y1)
        {
            for (int i = 0; i < 6; i++)
            {
                var coin = Build.Child<CoinModuleInfo>("Coin" + i, pattern.CoinRoot.transform);
                coin.ID = Patterns.Coin0;
                coin.CoinID = i;
                coin.transform.localPosition = new Vector3(x, Mathf.Lerp(y0, y1, i / 5f), 0);
            }
        }

        static T Zone<T>(string name, Transform parent, float x, float y, Vector2 size) where T : Component
        {
            GameObject go = Build.Obj(name, parent);
            go.transform.localPosition = new Vector3(x, y, 0);
            var box = go.AddComponent<BoxCollider2D>();
            box.isTrigger = true;
            box.size = size;
            return Build.Add<T>(go);
        }

        /// <summary>
        /// The encounter: a planet on the way in, each kind of enemy beside the way up (a pike, a
        /// mob moving between two markers, a propulsor mob, a laser pair), a kill zone and a lootbox.
        /// </summary>
        static PatternInfo Encounter()
        {
            return Pattern("Encounter_0", EncounterDifficulty, PowerUpType.None, 100, true, p =>
            {
                Planet(p, 0, 10);
                Planet(p, -5, 45);
                Planet(p, 5, 80);
                Mob(p, EnemyPike, 0, 0, -5, 22);
                Mob(p, EnemyMover, 1, 0, 6, 30);
                Mob(p, Patterns.EnemyMine, 1, 1, 4, 30);
                Mob(p, Patterns.EnemyMine, 1, 2, 9, 30);
                Mob(p, EnemyLaser, 2, 0, -9, 60);
                Mob(p, EnemyLaser, 2, 1, -3, 60);
                Mob(p, EnemyPropulsor, 3, 0, 0, 95);
                Item(p, Patterns.LootboxItem, 4, 18);
                Zone<KillTrigger>("KillZone", p.transform, 10, 60, new Vector2(3, 10));
            });
        }

        /// <summary>The pattern of the Eclator and Invador power-ups: mines on the way up.</summary>
        static PatternInfo MinePattern(string name, PowerUpType power)
        {
            return Pattern(name, 0, power, 60, true, p =>
            {
                Mob(p, Patterns.EnemyMine, 0, 0, 0, 25);
                Mob(p, Patterns.EnemyMine, 1, 0, 0, 40);
                Mob(p, Patterns.EnemyMine, 2, 0, 3, 50);
                Coins(p, -4, 10, 30);
                Planet(p, -7, 55);
            });
        }

        // ---------------------------------------------------------------------------------------
        // Power-ups.

        /// <summary>The Eclator and Invador prefabs, offered by the gift like the others (Patterns.PowerUps).</summary>
        public static IEnumerable<BasePowerUP> PowerUps()
        {
            yield return PowerUp<Eclator>(PowerUpType.Eclator, e => e.BurstRadius = 6);
            yield return PowerUp<Invador>(PowerUpType.invador, i =>
            {
                i.BulletPrefab = Bullet();
                i.SpawnOffset = new Vector3(0, 2, 0);
                i.BigShootTreshold = 0.5f;
                i.Speed = 10;
            });
        }

        static BasePowerUP PowerUp<T>(PowerUpType type, Action<T> extra) where T : BasePowerUP
        {
            return Build.Prefab(type.ToString(), go =>
            {
                Add<T>(go, p =>
                {
                    p.PowerType = type;
                    p.Visual = Build.Child<PowerUPVisual>("Visual", go.transform);
                    extra(p);
                });
            }).GetComponent<BasePowerUP>();
        }

        /// <summary>A shot of the Invador: its own body and trigger, thrown upwards.</summary>
        static InvadorBullet Bullet()
        {
            return Build.Prefab("InvadorBullet", go =>
            {
                var body = go.AddComponent<Rigidbody2D>();
                body.gravityScale = 0;
                var trigger = go.AddComponent<CircleCollider2D>();
                trigger.isTrigger = true;
                trigger.radius = 0.5f;
                Add<InvadorBullet>(go, b =>
                {
                    b.Body = body;
                    b.Speed = 60;
                });
            }).GetComponent<InvadorBullet>();
        }

        // ---------------------------------------------------------------------------------------
        // The meteor power-up: a meteor on the way up; a tap when it is near breaks it. No planet in
        // reach, so the tap does nothing else.

        static PatternInfo MeteorPowerPattern()
        {
            return Pattern("Meteor_0", 0, PowerUpType.Meteor, 60, true, p =>
            {
                HyperjumpMeteor meteor = Meteor(p.transform, new Vector3(0, 45, 0));
                Zone<HyperJumpWarning>("MeteorWarning", p.transform, 0, 15, new Vector2(40, 2)).MeteorRoot = meteor;
                Zone<HyperjumpMeteorCollide>("MeteorCollide", p.transform, 0, 25, new Vector2(40, 2)).MeteorRoot = meteor;
                Coins(p, 0, 5, 12);
            });
        }

        static HyperjumpMeteor Meteor(Transform parent, Vector3 position)
        {
            GameObject go = Build.Obj("HyperjumpMeteor", parent);
            go.transform.localPosition = position;
            return Add<HyperjumpMeteor>(go, m =>
            {
                m.CollisionPoint = Build.Obj("CollisionPoint", go.transform);
                m.CollisionPoint.transform.localPosition = new Vector3(0, -3, 0);
                m.CanvasRoot = Build.Obj("CanvasRoot", go.transform, true);
                m.CanvasRoot.AddComponent<Canvas>();
                m.SuccesText = Build.Child<Text>("SuccesText", m.CanvasRoot.transform);
                m.targetRoot = Build.Obj("Target", go.transform);
                var rings = new[] { Build.Child<SpriteRenderer>("Ring0", m.targetRoot.transform), Build.Child<SpriteRenderer>("Ring1", m.targetRoot.transform) };
                m.targetSprites = rings;
                m.targetTransforms = Array.ConvertAll(rings, r => r.transform);
                m.distanceDivider = 10;
                m.SuccesThresolds = new List<MeteorReward>();
                foreach (var (threshold, fuel, gold) in MeteorRewards)
                    m.SuccesThresolds.Add(new MeteorReward { Treshold = threshold, Fuel = fuel, Gold = gold });
                SetField(m, "m_successFX", Fx("MeteorSuccess"));
                SetField(m, "m_failFX", Fx("MeteorFail"));
                SetField(m, "m_perfectTimeFX", Fx("MeteorPerfectTime"));
                SetField(m, "m_perfectTextFX", Fx("MeteorPerfectText"));
                SetField(m, "m_goodTextFX", Fx("MeteorGoodText"));
                SetField(m, "m_okTextFX", Fx("MeteorOkText"));
                SetField(m, "m_failTextFX", Fx("MeteorFailText"));
            });
        }

        // ---------------------------------------------------------------------------------------
        // The end of the last wave: the boss, then the credits.

        /// <summary>
        /// The MeteorPattern: crossing its start gate sends the bot up (MegaMeteor_Start), the second
        /// gate brings the boss down over the bot (its root follows the bot).
        /// </summary>
        public static PatternInfo MeteorPattern()
        {
            return Pattern("MeteorPattern", 0, PowerUpType.None, 200, false, p =>
            {
                Transform root = Build.Obj("MegaMeteorRoot", p.transform).transform;
                MegaMeteor boss = Boss(root);
                Zone<MegaMeteor_Start>("MegaMeteor_Start", p.transform, 0, 5, new Vector2(80, 2)).Meteor = boss;
                var near = Zone<MegaMeteor_Start>("MegaMeteor_Near", p.transform, 0, 40, new Vector2(80, 2));
                near.Meteor = boss;
                near.Start = false;
            });
        }

        static MegaMeteor Boss(Transform root)
        {
            GameObject go = Build.Obj("MegaMeteor", root);
            var shake = Build.Child<StackableShakeController>("BossShake", go.transform);
            SetField(shake, "datas", new[] { ShakeData(0.2f, 0.5f), ShakeData(1, 1.5f) });
            var boss = Add<MegaMeteor>(go, m =>
            {
                m.rootTransform = root;
                m.CameraOffset = new Vector3(0, 10, 0);
                m.MaxMeteorLife = BossLife;
                m.lifeLosePerStrike = BossStrike;
                m.FuelConsumeRate = BossFuelPerSecond;
                m.StrikeDelay = BossStrikeDelay;
                m.StartPosition = new Vector3(0, 40, 0);
                m.EndPosition = new Vector3(0, 14, 0);
                m.SpawnAnimationCurve = Linear01();
                m.SpawnDuration = 1;
                m.FadeDuration = 1;
                m.WaitEnd = 0.5f;
                m.SmallExplosionFrequency = 0.1f;
                m.SmallExplosionLimit = 0.8f;
                m.SmallExplosionSpawnRadius = 5;
                m.DestructionAlphaCurve = Linear01();
                // Time slows as the boss breaks, never to a stop.
                var slow = new AnimationCurve();
                slow.keys = new[] { new Keyframe(0, 0.3f, 0.7f, 0.7f), new Keyframe(1, 1, 0.7f, 0.7f) };
                m.DestructionTimeCurve = slow;
                m.SmallExplosion = Fx("BossSmallExplosion");
                m.ShakeController = shake;
                GameObject ui = Build.Obj("BossUI", go.transform, true);
                ui.AddComponent<Canvas>();
                m.Group = Build.Child<CanvasGroup>("Group", ui.transform);
                m.lifeGauge = Build.Child<Image>("LifeGauge", m.Group.transform);
                m.HandRoot = Build.Obj("HandRoot", m.Group.transform);
            });
            go.SetActive(false);
            return boss;
        }

        static StackableShakeData ShakeData(float duration, float amplitude)
        {
            return Build.Data<StackableShakeData>(d => d.stackableShakeParam = new StackableShakeParam
            {
                duration = duration, amplitude = amplitude, frequency = 20, enableX = true, enableY = true, randomSeed = true,
            });
        }

        /// <summary>
        /// The CreditPattern: a column of credit rows (CreditControler copies the row template for each
        /// entry, with a drifting dead bot beside those that have a picture) and the end gate above it.
        /// </summary>
        public static PatternInfo CreditPattern()
        {
            return Pattern("CreditPattern", 0, PowerUpType.None, 60, false, p =>
            {
                GameObject credits = Build.Obj("Credits", p.transform);
                GameObject column = Build.Obj("Column", credits.transform, true);
                column.AddComponent<Canvas>();
                var row = Build.Child<CreditVisualEntry>("Row", column.transform);
                Add<CreditControler>(credits, c =>
                {
                    c.EntryPrefab = row;
                    c.dead = Build.Prefab<Deadbot>("CreditBot");
                    c.entries = new List<CreditEntry>();
                    foreach (var (job, name, bot, title) in Credits)
                        c.entries.Add(new CreditEntry { Job = job, Identity = name, BotVisual = bot ? Build.Blank : null, IsTitle = title });
                });
                Zone<EndCreditTrigger>("EndCredit", p.transform, 0, 5, new Vector2(80, 2));
            });
        }
    }
}
