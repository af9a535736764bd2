/*
 * Runs one level of a vertical run: it loads world prefabs, spawns the player, and builds the
 * course as a chain of pattern prefabs whose marker children are swapped for planets, enemies and
 * collectibles. Awake loads the component scene additively, and Start polls until the camera root
 * appears, then sets up the player, the waves and the day-seeded daily challenge. StartFirstJump
 * picks the start wave and pattern, and FirstJump builds the opening patterns. After that, each
 * pattern's end trigger calls NeedNewPattern, which adds the next pattern at the previous
 * EndTarget and trims old ones. Wave ends spawn a ship pattern and a hyperjump, and LandOnShip
 * moves to the next wave. Revive, continue, power-up and game-over paths rewind the pattern
 * counters and rebuild the patterns ahead of the player.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using FMODUnity;
using UnityEngine;
using UnityEngine.SceneManagement;

public class LevelControler : MonoBehaviour
{
    #region variable

    [Header("Level")]
    public LevelState State;

    [Header("Debug")]
    public PatternInfo DebugInfo;

    public PatternInfo DebugInfo_powerUp;
    public PowerUpType DebugPowerType;
    public int         GoToSpecificWorld;

    [Header("Patterns")]
    public PatternManager Patterns;

    public Transform            FirstSpawn;
    public Transform            CameraSpawn;

    [SerializeField]
    public List<Wave> Waves;

    [Header("Player")]
    public Player    PlayerPrefab;
    public Transform LaunchPoint;

    [Header("HyperJump")]
    public HyperJumpAsteroidManager HyperJumpAsteroidManager;

    public DailyChallengeWave       DailyChallengeWave;
    public DailyChallengeManager    DailyChallengeManager = new DailyChallengeManager();

    /// <summary>
    /// Static, so it outlives a scene reload; Start opens the shop once when it is set and then
    /// clears it.
    /// </summary>
    [HideInInspector] public static bool s_openShopOnLoad = false;

    //MISC
    private Player           m_player;
    /// <summary>
    /// The default of 15 is replaced in Start by the FuelAmount of the Fuel_Barrel prefab, and
    /// GetWaveFuelMax scales from it.
    /// </summary>
    private float            m_fuelPerBarrel = 15;
    /// <summary>
    /// Position where the next pattern is placed; each spawned pattern moves it to that pattern's
    /// EndTarget, so patterns stack end to start.
    /// </summary>
    private Vector3          m_spawnPosition;
    /// <summary>
    /// Spawned patterns in spawn order, lowest first; Update walks it in this order, and
    /// NeedNewPattern drops index 0 as the oldest.
    /// </summary>
    private List<PatternInfo> m_patterns;
    /// <summary>
    /// Registry of live planets; planets are added when spawned and removed through RemovePattern
    /// or DestroyPlanet before they are destroyed.
    /// </summary>
    private List<Planet>     m_AllPlanets;
    private CameraRoot       m_cameraRoot;
    /// <summary>
    /// Count of patterns the player has passed; NeedNewPattern increments it and Update shows it in
    /// the progress UI.
    /// </summary>
    private int              m_resolvedPatternCount;
    /// <summary>
    /// Index of the next pattern within the current wave's Difficulties;
    /// InstanciateSpecifiquePattern increments it for every pattern, including non-wave ones such
    /// as the power-up or credit pattern.
    /// </summary>
    private int              m_currentPatternCount;
    private int              m_currentWaveCount;
    /// <summary>
    /// Where CreateWorld instantiates the next world prefab; it follows the spawn position at first
    /// jump and at ship spawn.
    /// </summary>
    private Vector3          m_worldPosition;
    private PatternInfo      m_defaultPowerUp;
    private PowerUpType      m_defaultPowerUpType;
    /// <summary>
    /// First pattern index whose fuel bonus PowerUpFinishedToFuel has not yet refunded.
    /// </summary>
    private int              m_startPowerUpPatternID;

    /// <summary>
    /// In the daily challenge the coin value comes from DailyChallengeWave, because
    /// m_currentWaveCount is then 98 rather than an index chosen among the normal waves.
    /// </summary>
    public int GetCoinMultiplicator => State == LevelState.DailyChallenge
                                           ? DailyChallengeWave.CoinValue
                                           : Waves[m_currentWaveCount].CoinValue;

    //POWER UP
    public List<PowerUpType> m_availablePowerups; //POWER UP
    /// <summary>
    /// Seeded in Start from the day of the year, so every run on the same day draws the same
    /// sequence of daily difficulties.
    /// </summary>
    private System.Random _dailyChallengeRandom = null;

    #endregion

    #region Methods

    #region Initialisation

    /// <summary>
    /// Loads the component scene additively; the load finishes on a later frame, which is why Start
    /// polls for the camera root instead of reading it here.
    /// </summary>
    public void Awake()
    {
        SceneManager.LoadScene("LevelComponent", LoadSceneMode.Additive);
        PoolManager.instance.Create();
        TimeManager.instance.SetTimeScale(1.0f, float.MaxValue);
    }

    /// <summary>
    /// Coroutine setup. Until its last steps assign m_patterns, Update returns early.
    /// </summary>
    private IEnumerator Start()
    {
        AudioSaveManager.LoadAudioPreferences();
        AudioControler.instance.PlayMusic("event:/MUSIC/MUS_SplashScreen_01");
        TimeManager.instance.SetDefaultTimeScale(1);
        
        // Index 2 of CollectibleList is read as a Fuel_Barrel here; the coin loop in
        // InstanciateSpecifiquePattern swaps that same index in the daily challenge.
        m_fuelPerBarrel = Patterns.CollectibleList[2].GetComponent<Fuel_Barrel>().FuelAmount;
        WaitForEndOfFrame wait = new WaitForEndOfFrame();

        GameObject cameraRootPrefab = GameObject.FindGameObjectWithTag("CameraRoot");
        // Waits one frame at a time until the additively loaded scene provides the object tagged
        // CameraRoot. Everything below needs m_cameraRoot, including CreateWorld.
        while (cameraRootPrefab == null)
        {
            yield return wait;
            cameraRootPrefab = GameObject.FindGameObjectWithTag("CameraRoot");
        }

        m_cameraRoot = cameraRootPrefab.GetComponent<CameraRoot>();
        m_cameraRoot.transform.position = CameraSpawn.position;
        m_cameraRoot.SetTarget(CameraSpawn);
        m_worldPosition = CameraSpawn.position;

        // The tutorial opens on world 7 ("World/World07"), and other modes open on world 1 with
        // parallax turned on.
        if (State == LevelState.Tuto)
        {
            CreateWorld(7);
        }
        else
        {
            CreateWorld(1);
            m_cameraRoot.CurrentWorld.AutoEnableParalax = true;
            m_cameraRoot.CurrentWorld.ActivateParalax(true);
        }

        m_cameraRoot.CurrentWorld.OpenSkinAction = m_cameraRoot.Skins.Open;        

        //Background
        m_cameraRoot.CurrentWorld.Ambiant.SetActive(true);
        m_cameraRoot.CurrentWorld.GlobalBG.SetActive(true);
        m_cameraRoot.CurrentWorld.ActivateParalax(true);

        m_player = Instantiate(PlayerPrefab, LaunchPoint.position, Quaternion.identity);
        HyperJumpAsteroidManager.State = State;

        m_player.Initialise(this);

        // Each wave is initialised with the character's power count before any pattern is chosen
        // from it.
        foreach (var item in Waves)
            item.Initialise(m_player.Charac.GetPowerCount());

        // The day-of-year seed repeats every year on the same day, so two runs on one day get the
        // same daily layout.
        var utc_date          = DailyChallengeManager.GetUTC7Date();
        var day_number        = utc_date.DayOfYear;
        
        _dailyChallengeRandom = new System.Random(day_number);
        DailyChallengeWave.Initialise(_dailyChallengeRandom, Patterns);

        // Read after DailyChallengeWave.Initialise because that call sets CollectibleCount.
        m_player.DailyCollectibleTotalCount = DailyChallengeWave.CollectibleCount;
        DailyChallengeManager.Initialize(m_player);

        m_cameraRoot.Initialise(m_player, State); //NEW WORLDS
        // Starts the meter on wave 0. StartFirstJump sends it the real start wave later.
        m_cameraRoot.PlayerUI.MeterRoot.OnWaveChange(0, Waves[0].Difficulties.Count);

        m_AllPlanets = new List<Planet>();

        // vSyncCount is set to 0 because Unity ignores targetFrameRate while vSync is on.
        Application.targetFrameRate = 60;
        QualitySettings.vSyncCount  = 0;

        // Temporary List of Pattern
        m_patterns    = new List<PatternInfo>();
        // Opening patterns start at FirstSpawn until StartFirstJump and FirstJump move this
        // position.
        m_spawnPosition = FirstSpawn.transform.position;

        //Shop Open ?
        if(s_openShopOnLoad)
        {
            // The flag is reset right after use, so only the load that follows the request opens
            // the shop.
            m_cameraRoot.ShopRoot.OpenShop();
            s_openShopOnLoad = false;
        }

        // Runs last so that the local death records exist before GetPreviousDeath reads them
        // during play.
        LocalSaveData.instance.Build();
    }

    private void CreateWorld(int id)
    {
        // Formats the id as two digits, so 7 gives "World/World07" and 99 gives "World/World99".
        String     WorldPath  = "World/World" + string.Format("{0:D2}", id);
        World world = Resources.Load<World>(WorldPath);

        //Camera Root must exist
        CreateWorld(world);
    }

    /// <summary>
    /// Instantiates the world at m_worldPosition and hands it to the camera root; m_cameraRoot must
    /// already be set.
    /// </summary>
    public void CreateWorld(World world)
    {
        World newWorld = Instantiate(world, m_worldPosition, Quaternion.identity);

        // Shows the stored "BotCount" padded to four digits, so 42 displays as "0042".
        if (newWorld.BotCounter != null)
            newWorld.BotCounter.text = string.Format("{0:D4}", CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt("BotCount", 0));

        if (newWorld.DailyButton != null)
            newWorld.DailyButton.Initialise(this);

        m_cameraRoot.SetWorld(newWorld);
    }

    /// <summary>
    /// The daily challenge loads the world numbered by the wave count itself (98). Normal play
    /// loads wave index plus one, clamped to 1..7, so wave 0 gives World01 and wave 9 gives
    /// World07.
    /// </summary>
    public void ChangeWorld()
    {
        if (State == LevelState.DailyChallenge)
            CreateWorld(m_currentWaveCount);
        else
            CreateWorld(Mathf.Clamp(m_currentWaveCount + 1, 1, 7));
    }
        
    public List<Planet> GetAllPlanet()
    {
        return m_AllPlanets;
    }
        
    public void OnPrepareFirstJump()
    {
        m_cameraRoot.OnGameStart();
    }
        
    /// <summary>
    /// Converts a progress fraction into a start wave and a half of that wave, then loads the
    /// pattern world whose planet textures later patterns use.
    /// </summary>
    public IEnumerator StartFirstJump(float Percent, float worldTargetMax)
    {
        // Each wave counts as two halves. With worldTargetMax 3 and Percent 0.5, halfWaveIndex is
        // 3, which gives wave 1, second half.
        var halfWaveIndex = (int)(worldTargetMax * 2 * Percent);
        // Percent 1 would give 6 halves for worldTargetMax 3, which is past the last half; it is
        // pulled back to 5, the last half of wave 2.
        if (Percent == 1)
        {
            halfWaveIndex = (int)Math.Max(worldTargetMax * 2 - 1, 0);
        }

        // pack is the wave index and rest is 0 or 1, the half within it.
        var pack = halfWaveIndex / 2;
        var rest = halfWaveIndex - 2 * pack;

        //POWER UP
        BuildAvailablePowerUp();

        // m_availablePowerups has just been filled and the counters are set here, so
        // StartFirstJump must run before FirstJump builds any pattern.
        m_currentWaveCount = pack;
        // The second half starts halfway through the wave's difficulty list. With 10 difficulties
        // and rest 1, the pattern count becomes 5.
        m_currentPatternCount = rest*Waves[m_currentWaveCount].Difficulties.Count/2;

        // The daily challenge always jumps to wave index 98 from pattern 0, whatever the fraction
        // was.
        if(State == LevelState.DailyChallenge)
            GoToSpecificWorld = 98;
            
        if (GoToSpecificWorld > 0)
        {
            m_currentWaveCount = GoToSpecificWorld;
            m_currentPatternCount = 0;
        }

        // Progress display counts from the starting pattern, not from zero.
        m_resolvedPatternCount = m_currentPatternCount;

        // Moves the spawn point up 100 units, plus 50 more when starting past the first wave.
        float additionalTransition = 0;
        if (m_currentWaveCount > 0)
            additionalTransition += 50;

        m_spawnPosition += 100 * Vector3.up + additionalTransition * Vector3.up;

        if (State == LevelState.DailyChallenge)
            m_cameraRoot.PlayerUI.MeterRoot.OnWaveChange(m_currentWaveCount, DailyChallengeWave.Difficulties.Count);
        else
            m_cameraRoot.PlayerUI.MeterRoot.OnWaveChange(m_currentWaveCount, Waves[m_currentWaveCount].Difficulties.Count);

        m_worldPosition = m_spawnPosition;
        // Only three pattern worlds exist in this path: wave 0 loads World01, wave 1 World02, and
        // every later wave World03.
        string WorldPath = "World/World" + string.Format("{0:D2}", Mathf.Clamp(m_currentWaveCount + 1, 1, 3));
        ResourceRequest loadWorld = Resources.LoadAsync<World>(WorldPath);
        // Polls each frame until the asynchronous load finishes, then gives the world to the
        // camera root for planet sprites.
        while (!loadWorld.isDone)
        {
            yield return new WaitForEndOfFrame();
        }

        m_cameraRoot.PatternWorld = loadWorld.asset as World;
    }

    // POWER UP
    private void BuildAvailablePowerUp()
    {
        // Snapshot of the character's power-ups; GetNextPowerUp draws from it and ConsumePowerup
        // shrinks it.
        m_availablePowerups = m_player.Charac.GetAvailablePowerUP();
    }

    /// <summary>
    /// Debug mode always returns the inspector choice. Otherwise the pick is uniform, with index
    /// floor(value × count), so 0.6 with three entries gives index 1.
    /// </summary>
    public PowerUpType GetNextPowerUp()
    {
        if (State == LevelState.Debug)
            return DebugPowerType;

        if (m_availablePowerups.Count == 0)
            return PowerUpType.None;

        var index = (int)(UnityEngine.Random.value * m_availablePowerups.Count);
        return m_availablePowerups[index];
    }

    /// <summary>
    /// List.Remove takes out only the first matching entry, and does nothing if the type is absent.
    /// </summary>
    public void ConsumePowerup(PowerUpType type)
    {
        m_availablePowerups.Remove(type);
    }
    //---
        
    private void BuildEntryGame()
    {        
        // POWER UP spawn table query
        m_defaultPowerUpType = State == LevelState.DailyChallenge
                                   ? PowerUpType.None
                                   : PowerUpManager.instance.GetPowerUpToSpawn(m_player);

        // Instantiate a Pattern with only a power up (the one the player paid for)
        InstanciateSpecifiquePattern(Patterns.PowerUpPattern, BonusType.POWERUP);
        // m_patterns is expected to be empty here, so the power-up pattern just spawned sits at
        // index 0 and stays the entry pattern.
        m_defaultPowerUp = m_patterns[0];

        // The pattern stays in the chain for positioning but is hidden unless a power-up was
        // bought or granted.
        m_defaultPowerUp.gameObject.SetActive(false);

        // Spawn the powerup if there is one
        if (m_defaultPowerUpType != PowerUpType.None)
        {
            // Marks the gift as hard-spawned and forces the type chosen above.
            m_defaultPowerUp.gameObject.SetActive(true);
            var powerupGift = m_defaultPowerUp.GetComponentInChildren<PowerUpGift>();
            powerupGift.IsHardSpawned = true;
            powerupGift.SetPowerUpType(m_defaultPowerUpType);
        }

        // Normal and daily runs queue three patterns ahead of the entry pattern, and
        // NeedNewPattern adds one more each time a pattern is passed.
        if (State == LevelState.Normal || State == LevelState.DailyChallenge)
        {
            for (int i = 0; i < 3; i++)
            {
                InstanciatePattern();
            }
        }

        // Debug mode spawns only the inspector pattern, and the tutorial follows it straight away
        // with the ship pattern.
        if (State == LevelState.Debug)
        {
            InstanciateSpecifiquePattern(DebugInfo, DebugInfo.Bonus);
        }

        if (State == LevelState.Tuto)
        {
            InstanciateSpecifiquePattern(DebugInfo, DebugInfo.Bonus);
            InstanciateShip();
        }
        
        // The hyperjump background is shown from the start; InstanciateShip hides it again when it
        // positions the asteroid manager.
        HyperJumpAsteroidManager.BG.SetActive(true);
    }

    /// <summary>
    /// Resets spawning to 50 units above the player, so any spawn offset left by StartFirstJump is
    /// replaced.
    /// </summary>
    public void FirstJump()
    {
        m_spawnPosition = m_player.transform.position + 50 * Vector3.up;
        m_worldPosition = m_spawnPosition;

        // A start beyond the first wave swaps in that wave's world before the entry patterns are
        // built.
        if (m_currentWaveCount > 0)
            ChangeWorld();
        
        BuildEntryGame();
    }

    #endregion

    #region Instantiation
    
    /// <summary>
    /// Chooses and spawns the next pattern for the current state and advances
    /// m_currentPatternCount.
    /// </summary>
    private void InstanciatePattern()
    {
        // Debug and tutorial repeat the inspector pattern, or the power-up variant while a power
        // is active.
        if (State == LevelState.Debug || State == LevelState.Tuto)
        {
            if (m_player.GetPowerType() == PowerUpType.None)
                InstanciateSpecifiquePattern(DebugInfo, DebugInfo.Bonus);
            else
                InstanciateSpecifiquePattern(DebugInfo_powerUp, BonusType.NONE);
        }
        else
        {
            #region Daily Challenge

            // Daily Challenge
            if (State == LevelState.DailyChallenge)
            {
                // Patterns 0..Count-1 spawn a daily pattern, index Count spawns the closing ship,
                // and any call past that does nothing.
                if (DailyChallengeWave.Difficulties.Count >= m_currentPatternCount)
                {
                    // Pattern selection
                    int random_difficulty_val = 0;

                    // The difficulty draw stays inside the current range, because Next excludes
                    // its upper bound and the +1 makes MaxDifficulty reachable.
                    if (m_currentPatternCount < DailyChallengeWave.Difficulties.Count)
                    {
                        var daily_difficulty_range_item = DailyChallengeWave.Difficulties[m_currentPatternCount];
                        random_difficulty_val           = _dailyChallengeRandom.Next(daily_difficulty_range_item.MinDifficulty,
                                                                                     daily_difficulty_range_item.MaxDifficulty + 1);
                    }

                    PatternInfo pattern_to_spawn_ref = null;
                    BonusType   bonus_type_ref       = BonusType.NONE;

                    // The index is clamped to the last difficulty so that the call at index Count,
                    // the ship step, stays in range.
                    pattern_to_spawn_ref =
                        DailyChallengeWave.GetNextPatternID(Mathf.Min(m_currentPatternCount,
                                                                      DailyChallengeWave.Difficulties.Count - 1));

                    Debug.LogWarning("Pattern to spawn = "+pattern_to_spawn_ref.name);
                    // last spawn is a spaceship
                    if (DailyChallengeWave.Difficulties.Count == m_currentPatternCount)
                    {
                        // The ship pattern does not advance the counter itself, so it is advanced
                        // here and later calls fall past the end.
                        InstanciateShip();
                        m_currentPatternCount++;
                    }
                    // other cases spawn pattern with a random bonus linked to it
                    else
                        InstanciateSpecifiquePattern(pattern_to_spawn_ref, bonus_type_ref);
                }

                // The daily branch always returns here and never reaches the shared increment
                // below.
                return;
            }
            #endregion

            else
            { 
            // A wave pattern spawns while patterns remain in the wave, or at any count while a
            // power-up is active. With a power, the difficulty falls back to 0 once the list is
            // exhausted.
            if (Waves[m_currentWaveCount].Difficulties.Count > m_currentPatternCount ||
                m_player.GetPowerType() != PowerUpType.None)
            {
                int random_difficulty_val = 0;

                if (m_currentPatternCount < Waves[m_currentWaveCount].Difficulties.Count)
                {
                    random_difficulty_val = Waves[m_currentWaveCount].Difficulties[m_currentPatternCount];
                }

                PatternInfo pattern_to_spawn_ref = null;
                BonusType   bonus_type_ref       = BonusType.NONE;

                if (m_player.GetPowerType() == PowerUpType.None)
                {
                    // The bonus index is clamped to the last difficulty so it stays in range when
                    // a power keeps spawning past the end.
                    bonus_type_ref =
                        Waves[m_currentWaveCount].GetNextPatternBonus(Mathf.Min(m_currentPatternCount,
                                                                                Waves[m_currentWaveCount]
                                                                                   .Difficulties.Count - 1));

                    // The last pattern of a wave and anything after it never carries a bonus.
                    if (m_currentPatternCount >= Waves[m_currentWaveCount].Difficulties.Count - 1)
                    {
                        bonus_type_ref = BonusType.NONE;
                    }

                    //Does the player can spawn the power up
                    if (bonus_type_ref == BonusType.POWERUP)
                    {
                        //the player does not have power up set || Player has no more powerup
                        if (m_player.GetPowerTypeToSpawn() == PowerUpType.None || m_availablePowerups.Count == 0)
                        {
                            // A power-up bonus is dropped when the character has no power type to
                            // spawn or the pool is empty.
                            bonus_type_ref = BonusType.NONE;
                        }
                    }

                    // With a bonus, the pattern is chosen by bonus type; otherwise it is chosen by
                    // the player's current power type, which is None in this branch.
                    pattern_to_spawn_ref = bonus_type_ref != BonusType.NONE
                                               ? Patterns.GetRandomPattern(random_difficulty_val, bonus_type_ref)
                                               : Patterns.GetRandomPattern(random_difficulty_val,
                                                                           m_player.GetPowerType());
                }
                else
                {
                    pattern_to_spawn_ref = Patterns.GetRandomPattern(random_difficulty_val, m_player.GetPowerType());
                }

                // InstanciateSpecifiquePattern advances the counter itself, which is why this path
                // returns.
                InstanciateSpecifiquePattern(pattern_to_spawn_ref, bonus_type_ref);
                return;
            }
            else if (Waves[m_currentWaveCount].Difficulties.Count == m_currentPatternCount)
            {
                // Every wave except the last ends with a ship and a hyperjump; the last wave ends
                // with the meteor pattern.
                if (m_currentWaveCount != Waves.Count - 1)
                    InstanciateShip();
                else
                    InstanciateSpecifiquePattern(Patterns.MeteorPattern);
            }

            // Runs whenever no regular pattern was spawned, including after the ship. The count
            // then passes Difficulties.Count and later calls spawn nothing until LandOnShip resets
            // it.
            m_currentPatternCount++;
        }
        }
    }

    /// <summary>
    /// Instantiates a pattern prefab and replaces each marker child with the real planet, enemy or
    /// collectible. It then chains the next spawn to the pattern's EndTarget and wires its end
    /// trigger to NeedNewPattern.
    /// </summary>
    private void InstanciateSpecifiquePattern(PatternInfo info, BonusType bonus = BonusType.NONE)
    {
        PatternInfo createdPattern = Instantiate(info, m_spawnPosition, Quaternion.identity);
        createdPattern.transform.position = m_spawnPosition;

        // Flip is either 1 or -1. Mathf.Sign returns 1 for zero, so a value of exactly 0.5 keeps
        // the original side. Daily layouts are never mirrored, so they stay the same for everyone.
        float Flip = 1;

        //Regular game -> random side. Daily challenge ? -> just reuse the same one.
        if (info.Flippable && State != LevelState.DailyChallenge)
        {
            Flip = Mathf.Sign(UnityEngine.Random.value - .5f);
        }

        // Mirroring negates the local x of each direct child of the pattern.
        if (Flip < 0)
        {
            for (int i = 0; i < createdPattern.transform.childCount; i++)
            {
                var currentPos = createdPattern.transform.GetChild(i).localPosition;
                currentPos.x *= Flip;
                createdPattern.transform.GetChild(i).localPosition = currentPos;
            }
        }

        // The pattern is handed to the world before its markers are replaced.
        m_cameraRoot.CurrentWorld.SpawnPattern(createdPattern);
        // Destroy is deferred to the end of the frame, so the re-queried marker array keeps its
        // length and order while this loop runs.
        for (int i = 0; i < createdPattern.PlanetRoot.GetComponentsInChildren<PlanetInfo>().Length; i++)
        {
            var       info_child     = createdPattern.PlanetRoot.GetComponentsInChildren<PlanetInfo>()[i];
            Planet    spawnablePlanet = null;
            // A marker whose ID has no planet in PlanetList is logged and left in place.
            if (info_child.ID < Patterns.PlanetList.Count && Patterns.PlanetList[info_child.ID] != null)
            {
                // The planet becomes a child of the pattern, not of PlanetRoot, and takes the
                // marker's local position with x negated when flipped.
                spawnablePlanet  = Instantiate(Patterns.PlanetList[info_child.ID], createdPattern.transform);
                m_AllPlanets.Add(spawnablePlanet);
                Vector3 planetPos = info_child.transform.localPosition;
                planetPos.x                  *= Flip;
                spawnablePlanet.transform.localPosition = planetPos;
                // Z rotation is negated with the position so tilted planets mirror correctly;
                // BreakAngle is negated below for the same reason.
                Vector3 planetRot = info_child.transform.rotation.eulerAngles;
                planetRot.z           *= Flip;
                spawnablePlanet.transform.rotation = Quaternion.Euler(planetRot);

                spawnablePlanet.ApplyCameraEffect = false;

                if (Flip < 0)
                {
                    spawnablePlanet.BreakAngle = -spawnablePlanet.BreakAngle;
                }

                // Camera targeting, zoom and distance weight come from the marker. A zoom above 20
                // on a targetable planet is logged as an error.
                spawnablePlanet.CameraTargettable = info_child.SetCameraTargetable;
                spawnablePlanet.CameraZoom        = info_child.CameraZoom;
                spawnablePlanet.DistanceWeigt = info_child.DistanceModifier;

                if(info_child.SetCameraTargetable && info_child.CameraZoom>20)
                    Debug.LogError(info_child.CameraZoom);

                // A negative TextureID keeps the prefab's sprite. Otherwise the sprite comes from
                // the pattern world that StartFirstJump or StartHyperjump set.
                if (spawnablePlanet.TextureID >= 0)
                {
                    spawnablePlanet.SetSprite(m_cameraRoot.PatternWorld.GetTextureId(spawnablePlanet.TextureID));
                }

                // The marker is removed once the real planet has taken its place.
                Destroy(info_child.gameObject);
            }
            else
            {
                Debug.LogError(info_child.ID+" : "+info.name);
            }
        }

        //Instantiate Mob

        if (createdPattern.MobRoot != null)
        {
            // Enemies are all spawned first and then built against the full list, so each one can
            // see every enemy of its own pattern.
            var spawnList = new List<BaseEnemy>();

            for (int i = 0; i < createdPattern.MobRoot.GetComponentsInChildren<MobModuleInfo>().Length; i++)
            {
                var       info_child     = createdPattern.MobRoot.GetComponentsInChildren<MobModuleInfo>()[i];
                BaseEnemy spawnableMob  = Instantiate(Patterns.EnemyList[info_child.ID], createdPattern.transform);
                spawnList.Add(spawnableMob);
                Vector3 mobPos = info_child.transform.localPosition;
                mobPos.x                 *= Flip;
                spawnableMob.transform.localPosition = mobPos;
                Vector3 mobRot = info_child.transform.localRotation.eulerAngles;
                mobRot.z              *= Flip;
                spawnableMob.transform.localRotation = Quaternion.Euler(mobRot);
                // The marker's PatternID and MobID are passed into the enemy before the marker is
                // destroyed.
                spawnableMob.Initialise(m_player, info_child.PatternID, info_child.MobID);
                Destroy(info_child.gameObject);
            }

            foreach (var mob in spawnList)
            {
                mob.Build(spawnList);
            }
        }

        //Instantiate Coin
        if (createdPattern.CoinRoot != null)
        {
            for (int i = 0; i < createdPattern.CoinRoot.GetComponentsInChildren<PatternModuleInfo>().Length; i++)
            {
                var info_child  = createdPattern.CoinRoot.GetComponentsInChildren<PatternModuleInfo>()[i];
                var patternData = info_child.ID;
                
                // In the daily challenge, markers for index 2, the Fuel_Barrel read in Start,
                // spawn index 6 instead.
                if (State == LevelState.DailyChallenge && patternData == 2)
                    patternData = 6;
                
                var go = Instantiate(Patterns.CollectibleList[patternData], createdPattern.transform);
                Vector3 goPos = info_child.transform.localPosition;
                goPos.x             *= Flip;
                go.transform.localPosition = goPos;
                Destroy(info_child.gameObject);
            }

            // Holds the highest CoinID for each coin group. PatternID must be 0..9, and negative
            // IDs mark coins without a group.
            int[] maxCoinsForPattern = new int[10];
            for (int i = 0; i < createdPattern.CoinRoot.GetComponentsInChildren<CoinModuleInfo>().Length; i++)
            {
                var info_child = createdPattern.CoinRoot.GetComponentsInChildren<CoinModuleInfo>()[i];
                // If a group has CoinIDs 0, 1 and 2, its entry ends as 2.
                if (info_child.PatternID >= 0)
                {
                    maxCoinsForPattern[info_child.PatternID] =
                        Mathf.Max(maxCoinsForPattern[info_child.PatternID], info_child.CoinID);
                }
            }

            for (int i = 0; i < createdPattern.CoinRoot.GetComponentsInChildren<CoinModuleInfo>().Length; i++)
            {
                var info_child = createdPattern.CoinRoot.GetComponentsInChildren<CoinModuleInfo>()[i];
                var go                            = Instantiate(Patterns.CollectibleList[info_child.ID], createdPattern.transform);
                Vector3 goPos = info_child.transform.localPosition;
                goPos.x             *= Flip;
                go.transform.localPosition = goPos;

                Coin  coin     = go.GetComponent<Coin>();
                // Flags only the coin holding its group's highest CoinID, so in the example above
                // coin 2 is last; ungrouped coins are never flagged.
                bool  lastOfWave = info_child.PatternID >= 0 && info_child.CoinID == maxCoinsForPattern[info_child.PatternID];
                // The coin value is taken at spawn time from the current wave, or from the daily
                // wave.
                coin.Initialise(info_child.CoinID, info_child.PatternID, lastOfWave, GetCoinMultiplicator);

                Destroy(info_child.gameObject);
            }
        }

        // The next pattern starts where this one ends.
        m_spawnPosition = createdPattern.EndTarget.position;

        var endTarget = createdPattern.GetComponentInChildren<EndPatterTrigger>();
        if (endTarget != null)
        {
            // Passing this pattern's end trigger asks for another pattern.
            endTarget.OnCollidCallback = NeedNewPattern;
        }

        m_patterns.Add(createdPattern);

        // Runs before the increment, so the death meter range covers the pattern just added.
        GetPreviousDeath();

        m_currentPatternCount++;
    }

    /// <summary>
    /// Places dead-bot markers in the newest pattern for each stored death whose meter falls within
    /// it; the daily challenge is skipped.
    /// </summary>
    private void GetPreviousDeath()
    {
        if (State == LevelState.DailyChallenge)
            return;
        
        // The meter range runs from the current pattern index to the next one within the current
        // wave.
        int startMeter = PlanetTools.MeterfromPattern(m_currentWaveCount,
                                                       m_currentPatternCount,
                                                       Waves[m_currentWaveCount].Difficulties.Count);
            int endMeter      = PlanetTools.MeterfromPattern(m_currentWaveCount,
                                                             m_currentPatternCount+1,
                                                             Waves[m_currentWaveCount].Difficulties.Count);
            var deathPositions = LocalSaveData.instance.GetDeathPositionBetween(startMeter,endMeter);

            foreach (var meter in deathPositions)
            {
                // Each marker is parented to the newest pattern and shows the current skin's death
                // sprite.
                var bot = Instantiate(Resources.Load("LocalData/Deadbot"),
                                      m_patterns[m_patterns.Count - 1].transform) as GameObject;
                bot.GetComponent<Deadbot>().Visual.sprite = m_player.GetSkin().DeathSprite;
                var target = m_patterns[m_patterns.Count - 1].EndTarget.localPosition;
                // Scaling the EndTarget offset by a random 0..1 value puts the bot on the line
                // from the pattern origin to its end.
                bot.transform.localPosition = UnityEngine.Random.value*target;
            }
    }

    private static void SetCameraInfo(Planet p, PatternInfo Pattern)
    {
        p.ApplyCameraEffect = true;
        p.OverrideDefault   = true;
    }

    /// <summary>
    /// Builds the ship pattern at the spawn point, unmirrored, and sets up the hyperjump asteroid
    /// field above the ship. It leaves m_currentPatternCount to its callers.
    /// </summary>
    private void InstanciateShip()
    {
        PatternInfo createdPattern = Instantiate(Patterns.ShipPattern);
        createdPattern.transform.position = m_spawnPosition;
        
        // Next spawn point above the ship: 150 + 30 + 55 = 235 units over the ship marker's world
        // position.
        const float PlanetDist = 150;
        for (int i = 0; i < createdPattern.PlanetRoot.GetComponentsInChildren<PlanetInfo>().Length; i++)
        {
            var info_child = createdPattern.PlanetRoot.GetComponentsInChildren<PlanetInfo>()[i];
            Planet ptInstance = null;
            // ID 100 marks the ship slot, and every other ID is a planet from PlanetList.
            if (info_child.ID != 100)
            {
                ptInstance = Instantiate(Patterns.PlanetList[info_child.ID], createdPattern.transform);
            }
            else
            {
                float ShipDist = PlanetDist + 30 + 55;
                m_spawnPosition = info_child.transform.position + ShipDist * Vector3.up;
                //Ship
                ptInstance = Instantiate(Patterns.Ship, createdPattern.transform);

                #region Hyperjump

                // Only non-daily runs get a hyperjump; the manager is placed 30 units above the
                // ship and fed the current wave's asteroid, fuel, belt and gold settings.
                if (State != LevelState.DailyChallenge)
                {
                    HyperJumpAsteroidManager.BG.SetActive(false);
                    HyperJumpAsteroidManager.transform.position = createdPattern.transform.position +
                                                                  info_child.transform.localPosition +
                                                                  Vector3.up * 30;
                    HyperJumpAsteroidManager.gameObject.SetActive(true);
                    HyperJumpAsteroidManager.AsteroidBySquare = Waves[m_currentWaveCount].MeteorPerLine;
                    StartCoroutine(HyperJumpAsteroidManager.SpawnAsteroids(m_currentWaveCount,
                                                                           Waves[m_currentWaveCount].FuelRemovedPerAsteroid,
                                                                           Waves[m_currentWaveCount].BeltCount,
                                                                           Waves[m_currentWaveCount].GoldPerLine));
                    HyperJumpAsteroidManager.gameObject.SetActive(true);
                }
                #endregion
            }

            // Ship and planets are registered like pattern planets, so RemovePattern and
            // DestroyPlanet clean them up.
            m_AllPlanets.Add(ptInstance);
            Vector3 ptPos = info_child.transform.localPosition;
            ptInstance.transform.localPosition   = ptPos;
            ptInstance.transform.rotation        = info_child.transform.rotation;
            ptInstance.ApplyCameraEffect         = false;
            ptInstance.CameraTargettable         = info_child.SetCameraTargetable;
            ptInstance.CameraZoom                = info_child.CameraZoom;
            Destroy(info_child.gameObject);
        }

        // The next world will be created above the ship, and patterns resume 5 units higher.
        m_patterns.Add(createdPattern);
        m_worldPosition = m_spawnPosition;
        m_spawnPosition += 5 * Vector3.up;
    }

    #endregion

    #region SetPlayer
    /// <summary>
    /// The daily challenge ends on the ship as a win. Other modes remove old patterns and move on
    /// to the next wave.
    /// </summary>
    public void LandOnShip()
    {
        if (State == LevelState.DailyChallenge)
        {
            m_player.RunInformation.DeathrReason = RunInformation.GetDailyFinished();
            OnGameOver(true);
            return;
        }

        //End of the hyperjump.
        m_cameraRoot.PlayerUI.MeterRoot.SetAddPattern(false);
        // The tutorial shows the asteroid tip on landing.
        if (State == LevelState.Tuto)
        {
            TutoCanvas canva = GameObject.FindGameObjectWithTag("TutoCanvas").GetComponent<TutoCanvas>();
            canva.Tips.text = "TUTO_ASTEROID";
            canva.Appears(true);
        }

        // Story progression is raised to at least 1 and never lowered.
        var sceneSeen = CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt("StoryProgression", 0);
        SaveManager.SetInt("StoryProgression", Mathf.Max(sceneSeen, 1));
        // Removes from the end toward index 0 and keeps only the most recently added pattern.
        for (int i = m_patterns.Count - 2; i >= 0; i--)
        {
            RemovePattern(i);
        }

        this.HyperJumpAsteroidManager.BG.transform.localPosition = Vector3.zero;
        m_resolvedPatternCount = 0;
        // Clamped, so landing after the last wave stays on the last wave.
        m_currentWaveCount = Mathf.Min(m_currentWaveCount + 1, Waves.Count - 1);
        
        // The pattern count restarts for the new wave; StartHyperjump then spawns from it.
        m_currentPatternCount = 0;
        m_cameraRoot.PlayerUI.OnEnterShip();
    }

    /// <summary>
    /// Loads the pattern world synchronously for the wave set in LandOnShip, wave index plus one
    /// clamped to 1..3, and spawns two patterns. The world must be set before CreatePattern because
    /// planet sprites are read from it.
    /// </summary>
    public void StartHyperjump()
    {
        string WorldPath = "World/World" + string.Format("{0:D2}", Mathf.Clamp(m_currentWaveCount + 1, 1, 3));
        World loadedWorld = Resources.Load<World>(WorldPath);
        
        HyperJumpAsteroidManager.gameObject.SetActive(true);

        m_cameraRoot.PatternWorld = loadedWorld;

        CreatePattern();
        CreatePattern();
    }

    public void OnEnterAthmosphere()
    {
        SetMeterRootInfo();
        // Clamps the wave index so the meter call stays within Waves.
        m_cameraRoot.PlayerUI.MeterRoot.OnWaveChange(m_currentWaveCount, Waves[Mathf.Min(m_currentWaveCount, Waves.Count-1)].Difficulties.Count);
    }

    public void SetMeterRootInfo()
    {
        m_cameraRoot.PlayerUI.MeterRoot.SetAddPattern(true);
    }

    /// <summary>
    /// Restores normal time, saves and stops the asteroid field, and hides it before the UI
    /// switches to the safe area.
    /// </summary>
    public void EnterHyperSafeArea()
    {
        TimeManager.instance.SetDefaultTimeScale(1);
        HyperJumpAsteroidManager.Save();
        HyperJumpAsteroidManager.OnHyperjumpFinished();
        HyperJumpAsteroidManager.gameObject.SetActive(false);
        m_cameraRoot.PlayerUI.OnSafeArea();
        m_cameraRoot.PlayerUI.MeterRoot.OnWaveChange(m_currentWaveCount, Waves[m_currentWaveCount].Difficulties.Count);
    }

    public int GetCurrentWave()
    {
        return m_currentWaveCount;
    }

    /// <summary>
    /// Each barrel in maxFuel counts three times its fuel amount; maxFuel 4 with 15 per barrel
    /// gives 180.
    /// </summary>
    public float GetWaveFuelMax()
    {
        return Waves[m_currentWaveCount].maxFuel * m_fuelPerBarrel * 3;
    }
        
    /// <summary>
    /// Called by a pattern's end trigger. When more than six patterns exist the oldest is removed
    /// before a new one is added, so the list never holds more than seven.
    /// </summary>
    public void NeedNewPattern()
    {
        m_resolvedPatternCount++;

        if (m_patterns.Count > 6)
        {
            RemovePattern(0);
        }

        // The power-up manager hears about the finished pattern before the next one is built.
        PowerUpManager.instance.OnPatternFinished();

        CreatePattern();
    }

    public int GetProgression()
    {
        return m_cameraRoot.PlayerUI.MeterRoot.GetBestScore();
    }

    /// <summary>
    /// Finds the first active pattern whose EndTarget is above the player; since m_patterns is in
    /// spawn order, this is the pattern the player is inside. When none is found, targetFloorY
    /// stays 0.
    /// </summary>
    public void Update()
    {
        // Start sets the patterns last, after the player, once the camera root has loaded.
        if (m_patterns == null)
            return;
        float targetFloorY = 0;
        for (int i = 0; i < m_patterns.Count; i++)
        {
            if (m_patterns[i].gameObject.activeInHierarchy && m_patterns[i].EndTarget.transform.position.y > m_player.transform.position.y)
            {
                targetFloorY = m_patterns[i].EndTarget.transform.position.y;
                break;
            }
        }

        // The progress readout updates only while the player is in game and the stored "BotCount"
        // is above zero.
        if ((m_player.IsinGame()) && (CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt("BotCount", 0) > 0))
        {
            m_cameraRoot.PlayerUI.SetProgressionInformation(m_currentWaveCount,
                                                            m_resolvedPatternCount,
                                                            m_player.transform.position.y,
                                                            targetFloorY,
                                                            m_player.DailyCollectibleCount);  
        }

        // Run play time advances only while the game has started and the player is alive.
        if (m_cameraRoot.IsGameStarted() && m_player.IsAlive())
        {
            m_player.RunInformation.AdvanceLocalPlayTime(Time.deltaTime);
        }
    }

    private void CreatePattern()
    {
        InstanciatePattern();
    }

    /// <summary>
    /// Unregisters the pattern's planets before destroying it, so m_AllPlanets never keeps planets
    /// from a removed pattern.
    /// </summary>
    private void RemovePattern(int id)
    {
        var planetToRemove = m_patterns[id].GetComponentsInChildren<Planet>();
        foreach (var planet in planetToRemove)
        {
            m_AllPlanets.Remove(planet);
        }

        Destroy(m_patterns[id].gameObject);
        m_patterns.RemoveAt(id);
    }

    public void DestroyPlanet(Planet planet)
    {
        m_AllPlanets.Remove(planet);
        Destroy(planet.gameObject);
    }

    /// <summary>
    /// Marks the current pattern as the start of the fuel refund window for PowerUpFinishedToFuel.
    /// </summary>
    public void ReviveSetup()
    {
        m_startPowerUpPatternID = m_currentPatternCount;
    }

    /// <summary>
    /// Clears every pattern and rebuilds three ahead of the player from a rewound counter.
    /// </summary>
    public void OnStartPowerUp(Player player, Vector3 offset)
    {
        m_spawnPosition = player.transform.position + offset;
        int index = 3;
        // With a power active, the refund window starts three patterns back.
        if (player.GetPowerType() != PowerUpType.None)
        {
            m_startPowerUpPatternID = m_currentPatternCount - index;
        }

        int OldPatternCount = m_patterns.Count;
        HyperJumpAsteroidManager.gameObject.SetActive(false);
        for (int i = m_patterns.Count - 1; i >= 0; i--)
        {
            RemovePattern(i);
        }

        // The counter rewinds by two, and the three spawns below push it one past where it was.
        // For example, 8 becomes 6 and then 9.
        m_currentPatternCount -= index - 1;
        m_resolvedPatternCount++;

        #region PostPowerup

        // Returns at once while a power is still active, so fuel is refunded only when the power
        // has ended.
        PowerUpFinishedToFuel();
        m_cameraRoot.PlayerUI.MeterRoot.AddMeters(50);

        // Clamped to the wave length so that a rewind past the end still lands on the ship step.
        m_currentPatternCount = Mathf.Min(m_currentPatternCount, Waves[m_currentWaveCount].Difficulties.Count);
        for (int i = 0; i < index; i++)
        {
            InstanciatePattern();
        }

        #endregion
    }

    /// <summary>
    /// For each pattern in the refund window whose wave bonus is FUEL, adds 3 fuel scaled by the
    /// character's amplifier, then closes the window at the current count.
    /// </summary>
    public void PowerUpFinishedToFuel()
    {
        if (m_player.GetPowerType() != PowerUpType.None)
            return;

        //Check the posible number of fuel in the wave
        float FuelBonusCount = 0;

        for (int i = m_startPowerUpPatternID; i < m_currentPatternCount; i++)
        {
            // The bonus index is clamped with Min(i, Count), not Count - 1.
            if ((Waves[m_currentWaveCount].GetNextPatternBonus(Mathf.Min(i, Waves[m_currentWaveCount].Difficulties.Count)) == BonusType.FUEL))
                FuelBonusCount += 3;
        }

        //Put the fuel in the tank
        m_player.Tanker.AddFuel(FuelBonusCount * m_player.Charac.GetFuelAmplificator());

        //last spawned pattern index
        m_startPowerUpPatternID = m_currentPatternCount;


        //Particle
        for (int i = 0; i < (int)FuelBonusCount; i++)
            m_player.Tanker.SpawnBattery(m_player, m_player.transform.position);
    }

    /// <summary>
    /// Spawns collectible 0 at a world position with no parent pattern, so RemovePattern does not
    /// clean it up.
    /// </summary>
    public GameObject SpawnCoin(Vector3 position)
    {
        return Instantiate(Patterns.CollectibleList[0], position, Quaternion.identity);
    }

    /// <summary>
    /// Pausing opens the pause menu only during a live run, and schedules notifications; resuming
    /// cancels them.
    /// </summary>
    private void OnApplicationPause(bool isPaused)
    {
        if (isPaused)
        {
            if (m_cameraRoot.IsGameStarted() && m_player.IsAlive())
                m_cameraRoot.PauseUI.Open();

            NotificationManager.CalculateAndPushNotifications();
        }
        else
            NotificationManager.CancelNotifications();

    }

    /// <summary>
    /// Notifications are also scheduled on quit, because a quit may not come with a pause.
    /// </summary>
    private void OnApplicationQuit()
    {
        NotificationManager.CalculateAndPushNotifications();
    }

    #endregion

    #region Cleaning

    /// <summary>
    /// Continues after a death: removes all patterns, rewinds the counter and spawns three new
    /// patterns 50 units above the player.
    /// </summary>
    public void OnContinue()
    {
        m_spawnPosition = m_player.transform.position + new Vector3(0, 50, 0);
        //Remove UseLess Pattern
        int index = 3;
        int oldPatternCount = m_patterns.Count;
        for (int i = m_patterns.Count - 1; i >= 0; i--)
        {
            // In the daily challenge, each of the last three patterns with a FUEL bonus takes 3
            // minus its remaining Daily_Collectible count off the player's total; with one left, 2
            // are subtracted.
            if (State == LevelState.DailyChallenge && i >= oldPatternCount - index && m_patterns[i].Bonus == BonusType.FUEL)
            {
                int dailyCount = m_patterns[i].GetComponentsInChildren<Daily_Collectible>().Length;
                m_player.DailyCollectibleCount -= (index - dailyCount);
            }
            
            RemovePattern(i);
        }

        // Fires for every mode so listeners refresh the collectible count after the adjustment
        // above.
        m_player.OnDailyCollectiblePick.Invoke();
        if (State == LevelState.DailyChallenge)
        {
            // The daily challenge rewinds three patterns with a floor of 1; other modes rewind
            // two, clamped to the wave length.
            m_currentPatternCount -= index*1;
            m_currentPatternCount = Mathf.Max(1, m_currentPatternCount);
        }
        else
        {
            m_currentPatternCount -= index - 1;
            m_currentPatternCount = Mathf.Min(m_currentPatternCount, Waves[m_currentWaveCount].Difficulties.Count);
        }

        // Each spawn advances the counter, so a normal run at 10 rewinds to 8 and ends at 11.
        for (int i = 0; i < index; i++)
        {
            InstanciatePattern();
        }
    }

    /// <summary>
    /// Saves the asteroid field, plays the report sound and shows the game-over view. The daily
    /// challenge also stores its best score and stars, and the player UI is hidden at the end.
    /// </summary>
    public void OnGameOver(bool win = false)
    {
        HyperJumpAsteroidManager.Save();
        RuntimeManager.PlayOneShot("event:/SD/UI/SFX_UI_ReportBox_On_01", Vector3.zero);
            
        if (State == LevelState.DailyChallenge)
        {
            DisplayGameOverView(win);
            // The daily score keeps the higher of the stored score and this run's progression.
            int previousScore = DailyChallengeManager.CurrentDailyChallengeData.Score;
            DailyChallengeManager.CurrentDailyChallengeData.Score = GetProgression() > previousScore 
                                                                        ? GetProgression()
                                                                        :  previousScore;
            // One star for finishing, one more for collecting more than half, and one more for
            // collecting all. With 7 collectibles, more than half means at least 4.
            int starsCount = win ? 1:0;
            if (win)
            {
                if (m_player.DailyCollectibleCount > DailyChallengeWave.CollectibleCount / 2)
                    starsCount++;
                if (m_player.DailyCollectibleCount >= DailyChallengeWave.CollectibleCount)
                    starsCount++;
            }

            DailyChallengeManager.CurrentDailyChallengeData.StarCount = starsCount;
            DailyChallengeManager.Save();
        }
        else
            DisplayGameOverView();

        m_cameraRoot.PlayerUI.gameObject.SetActive(false);
    }

    /// <summary>
    /// A daily win turns off continuing. A normal run records its death meter, which
    /// GetPreviousDeath later shows as dead-bot markers.
    /// </summary>
    public void DisplayGameOverView(bool win = false)
    {
        m_cameraRoot.GameOverCanvas.gameObject.SetActive(true);
        m_cameraRoot.GameOverCanvas.Initialise(m_player);
        if (State == LevelState.DailyChallenge)
        {
            if (win)
            {
                m_player.RunInformation.CanContinue = false;
            }
            m_cameraRoot.GameOverCanvas.PlayGameOverAnimation_Daily(this,
                                                                    m_player.RunInformation.GetRunGold(),
                                                                    m_player.Charac.CurrentGold,
                                                                    m_player.RunInformation.DeathrReason,
                                                                    m_player,
                                                                    DailyChallengeWave.CollectibleCount,
                                                                    win);
        }
        else
        {
            m_cameraRoot.GameOverCanvas.PlayGameOverAnimation(this,
                                                              GetProgression(),
                                                              m_player.RunInformation.GetRunGold(),
                                                              m_player.Charac.CurrentGold,
                                                              m_player.RunInformation.DeathrReason,
                                                              m_player);
            LocalSaveData.instance.AddDeath(GetProgression());
        }

        // Joins the spawned pattern names with commas, cutting each name at the first "(" such as
        // Unity's "(Clone)" suffix.
        StringBuilder Test = new StringBuilder();
        foreach (var pattern in m_patterns)
        {
            Test.Append(pattern.name.Split('(')[0] + ",");
        }
    }

    /// <summary>
    /// Creates world 99 15 units above the player and turns it on at once with parallax.
    /// </summary>
    public void LoadEndWorld()
    {
        m_spawnPosition = m_player.transform.position + new Vector3(0, 15, 0);

        //STATS DISP //NEW WORLDS
        m_worldPosition = m_spawnPosition;
        CreateWorld(99);

        m_cameraRoot.CurrentWorld.EnableWorld();
        m_cameraRoot.CurrentWorld.ActivateParalax(true);
    }

    /// <summary>
    /// Spawns the credit pattern 45 units above the player through the normal pattern path, so it
    /// chains, registers and counts like any other pattern.
    /// </summary>
    public void SetCreditPattern()
    {
        m_spawnPosition = m_player.transform.position + new Vector3(0, 45, 0);
        InstanciateSpecifiquePattern(Patterns.CreditPattern);
    }
        
    /// <summary>
    /// Reloads the character, then updates the camera root for the current state and refreshes the
    /// player UI.
    /// </summary>
    public void OnModeSwap()
    {
        m_player.LoadCharac();
        m_cameraRoot.ChangeType(State);
        m_cameraRoot.PlayerUI.CharacChanged();
    }

    #endregion

    #endregion
}
