/*
 * Drives the player bot as a state machine over PlayerState. Update runs a per-state routine each
 * frame, for turning around a planet, flying, grappling toward a target, waiting on a bumper or
 * ship, and hyperjumping. Land snaps the bot onto a planet's surface and makes its Rigidbody2D
 * kinematic. Jump, UseReactor and the hyperjump and power-up paths make it dynamic again and apply
 * impulses. The reactor, bottle, tanker, shield, cash machine and power-ups are refilled or
 * consumed at these transitions, and Kill ends the run, pays out gold and schedules the game-over
 * call. Awake builds the skin and starts the spawn fade-in, and Initialise must supply the level
 * controller before that fade-in ends, because Update then starts reading the camera root that
 * Initialise finds.
 */
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

using UnityEngine.EventSystems;

public class Player : MonoBehaviour
{
    #region Public Delegate
    /// <summary>
    /// Signature of OnStateChange; SetState passes the state after it has been stored in m_state.
    /// </summary>
    public delegate void StateChangeAction (PlayerState state);
    #endregion

    #region FinalValue
    /// <summary>
    /// Layer indices resolved in Awake with LayerMask.NameToLayer and shared by all instances; Kill
    /// moves the bot to NoCollisionLayer and OnContinue puts it back on DefaultCollision.
    /// </summary>
    protected static int DefaultCollision;
    protected static int NoCollisionLayer;
    /// <summary>
    /// Animator parameter hashes are computed once, so SetBool calls avoid a string lookup each
    /// time.
    /// </summary>
    protected static readonly int IsJumpingHash = Animator.StringToHash("IsJumping");
    protected static readonly int OnStopHash = Animator.StringToHash("OnStop");
    protected static readonly int OnHyperJump = Animator.StringToHash("IsHyperJumping");
    #endregion

    #region Post Var
    public PlayerStatistique Charac;
    public ChallengeManager ChallengeManager;
    /// <summary>
    /// Candidate planets ordered best first by GetNearestPlanet; index 0 is the target used by
    /// UseReactor, UpdateGrappin and PointNearestPlanet. GetNearestPlanet replaces this list with a
    /// new instance rather than filling the old one.
    /// </summary>
    List<Planet> m_nearestPlanets = new List<Planet>();
    #endregion

    #region Public Var
    [HideInInspector]
    public Transform LaunchPoint;

    [HideInInspector]
    public int life;

    [Header("Debug")]
    public float setAngle;
    float m_lastAngle;
    public bool forceRotation;

    [HideInInspector]
    public Planet m_planet;
    /// <summary>
    /// Target currently marked by the reactor marker and mini UI; PointNearestPlanet compares
    /// against it to detect a change of target.
    /// </summary>
    Planet m_nearestPlanet;
    #endregion

    #region Visual
    [Header("Visual")]
    public SpriteRenderer Renderer;
    public SpriteRenderer EyesRenderer;
    public Transform VisualRoot;
    public GameObject VisualShadow;
    public Collider2D Collider;
    public GameObject Visor;
    #endregion

    #region Rotation
    [Header("Rotation")]
    public float OrbitOffset = -0.1f;
    /// <summary>
    /// Orbit speed in degrees per second for a planet of x scale 1, copied into m_speed each
    /// Update; SetRotation(Transform) rewrites only its sign to choose the orbit direction.
    /// </summary>
    public float initial_speed = 10;
    #endregion

    #region Magnetor
    [Header("Magnetor")]
    public Magnetor DefaultMagnetor;
    #endregion

    #region Jump
    [Header("Jump")]
    public float force_jump = 50;
    [HideInInspector]
    public float forceJumpBonus;
    public PadLauncher Launcher;

    /// <summary>
    /// Drag set at every jump; UpdateFlying lowers it as the bot slows down.
    /// </summary>
    public float InitialDrag = 0.3f;
    /// <summary>
    /// Time spent in StartJump before UpdateJumping switches the state to Flying.
    /// </summary>
    public float NoGravityDuration = 0.15f;

    [Header("Reactor")]
    public MicroReactor Reactor;
    /// <summary>
    /// Prefab fetched from PoolManager to mark the chosen planet; the live instance is kept so
    /// ResetReactorTarget can close it.
    /// </summary>
    public GameObject reactorTarget;    ReactorTarget m_currentReactorTarget;
    /// <summary>
    /// Single pastille pointing at the current target; Awake also clones it three times for the
    /// planet pastilles, and Start detaches it from the bot.
    /// </summary>
    public ReactorUIPastille m_miniReactorUI;
    /// Life Breath
    [Header("Bottle")]
    public OxygenBottle Bottle;
    /// Fuel
    [Header("Fuel")]
    public FuelTanker Tanker;

    /// <summary>
    /// Speed thresholds for drag in UpdateFlying: with a value of 10, speeds between 5 and 10 get
    /// drag 0.2 and speeds below 5 get drag 0.
    /// </summary>
    public float SpeedDragCancel = 10;

    public GameObject WorldUIPrefab;

    /// <summary>
    /// Coin multiplier taken from the level controller; GivePiecesOffset and CollidWithMonster use
    /// it when no explicit multiplier is given.
    /// </summary>
    public int GetCoinMultiplicator => m_level.GetCoinMultiplicator;

    /// <summary>
    /// Holds last frame's position, written at the end of Update; UpdateFlying derives the travel
    /// direction from it and SetRotation(Transform) uses it to pick the orbit side.
    /// </summary>
    Vector3 m_previousDirection;
    #endregion

    #region ObjectVariable
    [Header("Bonus")]
    public JumperShield Shield;

    public CashMachine CashMachine;
    #endregion

    [Header("Skin")]
    public EyeRoot Eyes;
    /// Skin Name List (Without Skin00)
    public List<string> SkinName;

    #region Hyperjump
    [Header("Hyperjump")]
    public float force_hyperjump = 25;
    #endregion

    #region Feedback
    [Header("Feedback")]
    public GameObject JumpFeedback;
    public GameObject HyperJumpFeedback;
    public GameObject HyperLandFeedback;

    public PlayerTrail PlayerTrail;
    #endregion

    #region Debris
    /// <summary>
    /// Foot down spawnpoint.
    /// </summary>
    public Transform FeetPosition;
    public GameObject[] HitFeedbacks;
    #endregion

    #region UnusedVar
    public GameObject Death_Particle;
    #endregion

    #region Start&End Feedbacks
    public ParticleSystem[] OverpowerFX;
    public ParticleSystem[] TakeOffFX;
    public GameObject PowerUpBurstFX;
    public CoinPerfectFeedback PerfectFeedback;
    #endregion

    #region UIGlow
    /// <summary>
    /// Bound to the current skin's OnStateChange in ReloadSkin; SetState checks it for null before
    /// calling it.
    /// </summary>
    public StateChangeAction OnStateChange;
    #endregion

    #region PowerUp
    public System.Action OnMeteorEnter;
    #endregion

    #region Stage
    /// <summary>
    /// Called without a null check when a shield or fuel item is consumed and in OnContinue, so it
    /// must be assigned before those paths run.
    /// </summary>
    public System.Action<ItemConsumeType> OnConsumeItem;
    public int DailyCollectibleCount;
    public int DailyCollectibleTotalCount;
    public System.Action OnDailyCollectiblePick;
    #endregion

    #region Protected Var
    /// <summary>
    /// Sliding window of recent distances to the grapple target, reset on each reactor use;
    /// UpdateGrappin uses it to detect when the bot stops closing in.
    /// </summary>
    List<float> m_previousDistToGrappin;
    /// <summary>
    /// FMOD event instance for the hyperfly loop, started at pad takeoff and hyperjump and stopped
    /// on landing, death, fuel-out and StopAllSounds.
    /// </summary>
    FMOD.Studio.EventInstance m_hyperFlyEvt;
    #endregion

    #region Private Var
    /// <summary>
    /// Degrees turned around the current planet since landing; it drives the planet pastilles past
    /// 45 degrees and the break check on bursting planets.
    /// </summary>
    float m_rotatedAngle;

    LevelControler m_level;

    Vector3 m_viewportPosition;

    PlayerState m_state;

    /// <summary>
    /// Countdown read by UpdateJumping only while in StartJump, switching to Flying below zero;
    /// values such as float.MaxValue keep that timer from ever ending StartJump.
    /// </summary>
    float m_startJumpTimer;
     
    float m_speed;

    Rigidbody2D _rigidbody;
    Animator _animator;

    TrailRenderer _trail;

    /// <summary>
    /// While true, UpdateTurning does not move the bot around its planet; jumps clear it, while
    /// Start, StopRotation and LandOnShip set it.
    /// </summary>
    bool _isWaitingForLaunch;
    /// <summary>
    /// Update does nothing until this is set, at the end of SpawnCoroutine or by OnContinue.
    /// </summary>
    bool _isReadyForFirstLaunch;

    /// <summary>
    /// Decremented every Update; Kill refuses to kill while it is positive, and the shield absorbs
    /// a hit only once it is negative. It starts at -1, so the bot is vulnerable from the first
    /// frame.
    /// </summary>
    float m_invulnerabiltyTimer = -1;

    Vector3 _initialLaunchPosition;

    CameraRoot m_cameraRoot;

    /// <summary>
    /// Active power-up instance, or null when there is none; several branches in flight, collision
    /// and Kill depend on it.
    /// </summary>
    BasePowerUP m_powerup;

    /// <summary>
    /// Delay before a tap on the ship starts the hyperjump: LandOnShip sets it to 1, and UpdateShip
    /// sets it to float.MaxValue after the tap so further taps are ignored.
    /// </summary>
    float m_stateTimer;

    public RunInformation RunInformation;
    #endregion

    #region Lock
    /// <summary>
    /// Blocks tap handling in turning and flying while set; power-up transitions, OnHyperLand and
    /// LockInputFor change it.
    /// </summary>
    bool m_lockInput = false;
    #endregion

    #region UI
    /// <summary>
    /// Three pastilles for the nearest planets, shown while turning past 45 degrees and hidden on
    /// every Jump.
    /// </summary>
    List<ReactorUIPastille> m_planetePastille;
    #endregion
    /// <summary>
    /// Runs SetState(OnStart) before ReloadSkin binds OnStateChange, so that call reaches no
    /// listener, and ReloadSkin then notifies the new skin of OnStart directly.
    /// </summary>
    void Awake()
    {

        Bottle.gameObject.SetActive(true);

        m_planetePastille = new List<ReactorUIPastille>();
        // Three clones, matching the three nearest planets that UpdateTurning fills.
        for(int i = 0; i < 3; i++)
        {
            m_planetePastille.Add(Instantiate(m_miniReactorUI));
            m_planetePastille[i].gameObject.SetActive(false);
        }

        this.RunInformation = new RunInformation();
        // Perfect events recorded by the run statistics play the coin perfect feedback.
        this.RunInformation.OnPerfect = PerfectFeedback.PlayFeedback;

        ChallengeManager.Initialise();

        SetState(PlayerState.OnStart);

        _rigidbody = GetComponentInChildren<Rigidbody2D>();
        _animator = GetComponent<Animator>();
        _trail = GetComponent<TrailRenderer>();

        // NameToLayer returns -1 if a layer name is not defined in the project.
        DefaultCollision = LayerMask.NameToLayer("Default");
        NoCollisionLayer = LayerMask.NameToLayer("NoCollision");
        DefaultMagnetor.Initialise(this);
        PlayerTrail.ChangeTrailStat(0);

        // initialization
        if (_trail)
        {
            _trail.Clear();
        }
        
        ReloadSkin();
        ChangeEyes();
    }

    private Skin m_curentSkin;

    /// <summary>
    /// Forwards a sprite index to the current skin, so ReloadSkin must have run first.
    /// </summary>
    public void AnimationSpriteChange(int spriteIndex) {
        m_curentSkin.SetSpriteIndex(spriteIndex);
    }

    /// <summary>
    /// A daily challenge resets the statistics instead of loading the saved ones, then each item
    /// reads them for the current level state. The bottle capacity is assigned before
    /// Bottle.Initialise is called.
    /// </summary>
    public void LoadCharac()
    {
        if(m_level.State == LevelState.DailyChallenge)
        {
            Charac.ResetForDailyChallenge();
        }
        else
        {
            Charac.LoadStatistics();
        }
        Reactor.LoadCharac(this,m_level.State);
        Bottle.MaxFillAmount = Charac.GetBottleCapacity();
        Tanker.OnLoadCharac(this,m_level.State);
        Reactor.Refill(Reactor.MaxReactorCharge * 100);
        Bottle.Initialise();
        CashMachine.LoadCharac(this,m_level.State);
        Shield.LoadCharac(this,m_level.State);
    }

    /// <summary>
    /// Reads the saved eye index, defaulting to the last entry of Eyes.Eyes, and passes true as the
    /// second argument only when that last entry is chosen.
    /// </summary>
    public void ChangeEyes()
    {
        int curentEyeID = CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt("EyeID", Eyes.Eyes.Count-1);
        Eyes.SetEye(curentEyeID,curentEyeID == Eyes.Eyes.Count-1);
    }

    public Skin GetSkin()
    {
        return m_curentSkin;
    }

    /// <summary>
    /// Replaces the skin instance: the previous one is destroyed, the saved SkinID selects a prefab
    /// under Resources named with a three-digit index (SkinID 7 loads "Skin/Skin007"), and the
    /// launcher and spawn fade-in are restarted.
    /// </summary>
    public void ReloadSkin()
    {
        if(m_curentSkin!=null)
        {
            Destroy(m_curentSkin.gameObject);
        }
        int skinID = CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt("SkinID", 0);
        // SkinID 100 picks at random among unlocked skins: index 0 always, plus each index from 1
        // whose SkinName entry has a true saved flag. With unlocked {0, 2, 5} and Random.value
        // 0.5, the pick is entry 1, skin 2.
        if (skinID == 100)
        {
            List<int> SkinUnlockList = new List<int>();
            SkinUnlockList.Add(0);
            for(int i = 1; i< SkinName.Count;i++)
            {
                if(i == 0 || CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetBool(SkinName[i]) == true)
                {
                    SkinUnlockList.Add(i);
                }
            }
            skinID = SkinUnlockList[(int)(UnityEngine.Random.value * SkinUnlockList.Count)];
        }
        m_curentSkin = Instantiate(Resources.Load<Skin>("Skin/Skin" + string.Format("{0:D3}", skinID)), transform);
        m_curentSkin.Initialise(Renderer, Eyes);
        m_curentSkin.OnStateChange(PlayerState.OnStart);
        // From here on every SetState call reaches this skin.
        OnStateChange = m_curentSkin.OnStateChange;
        PlayerTrail.ChangeTrailColor(m_curentSkin.TrailGradient, m_curentSkin.GlowColor);
        Launcher.Initialise(this);
        StartCoroutine(SpawnCoroutine(Launcher.PadElements));
    }
    
    /// <summary>
    /// Stores the level controller, loads the statistics for its state and finds the camera root by
    /// scene search; Update relies on that camera root once the spawn fade-in has finished.
    /// </summary>
    public void Initialise(LevelControler level) {

        m_level = level;
        LoadCharac();
        m_cameraRoot = FindObjectOfType<CameraRoot>();
        m_cameraRoot.PlayerUI.EnableChrono(false);
        Reactor.Initialise();
        PerfectFeedback.Initialise(this, m_cameraRoot.PlayerUI);
    }

    void Start()
    {
        Visor.SetActive(false);

        m_speed = 0;

        _isWaitingForLaunch = true;

        m_miniReactorUI.gameObject.SetActive(false);
        // Detaching the mini reactor UI keeps it from moving and rotating with the bot.
        m_miniReactorUI.transform.parent = null;
    }

    /// <summary>
    /// Fades the bot in using real-time waits and unscaled delta time, so time-scale changes do not
    /// slow it: after 0.5 s and the pad door opening, the eyes fade in over about 1/6 s and the
    /// body over about 1/4 s, then the door closes and the first launch is allowed.
    /// </summary>
    IEnumerator SpawnCoroutine(PadElements padElements) {
        Renderer.enabled = false;
        EyesRenderer.enabled = false;
        yield return new WaitForSecondsRealtime(0.5f);
        if(padElements!=null) {
            yield return StartCoroutine(padElements.PadDoor.OpenCoroutine());
        }

        WaitForEndOfFrame wait = new WaitForEndOfFrame();
        Color endColor = m_curentSkin.EyeColor;
        Color startColor = new Color(endColor.r,endColor.g,endColor.b, 0);
        
        EyesRenderer.enabled = true;
        for(float t=0;t<1;t+= Time.unscaledDeltaTime * 6.0f)
        {
            EyesRenderer.color = Color.Lerp(startColor,endColor,t);
            yield return wait;
        }
        // The loop stops before t reaches 1, so the final colour is set explicitly.
        EyesRenderer.color = endColor;


        endColor = Color.white;
        startColor = new Color(endColor.r,endColor.g,endColor.b, 0);
        Renderer.enabled = true;
        for(float t=0;t<1;t+= Time.unscaledDeltaTime * 4.0f)
        {
            Renderer.color = Color.Lerp(startColor,endColor,t);
            yield return wait;
        }
        Renderer.color = endColor;

        if(padElements!=null) {
            yield return StartCoroutine(padElements.PadDoor.CloseCoroutine());
        }
        _isReadyForFirstLaunch = true;

     }

    /// <summary>
    /// Per-frame dispatcher. Nothing runs until the spawn fade-in has finished, and the
    /// invulnerability timer counts down in scaled time.
    /// </summary>
    void Update()
    {
        if(!_isReadyForFirstLaunch) return;
        m_invulnerabiltyTimer-= Time.deltaTime;

        m_viewportPosition = m_cameraRoot.mainCamera.WorldToViewportPoint(transform.position);


        if(m_state == PlayerState.Flying)
        {
            // Leaving the viewport on any side while flying, for example x at 1.02, records space
            // as the death reason and hands the camera to a cinematic, returning before any state
            // routine runs.
            if (m_viewportPosition.x < 0 || m_viewportPosition.x > 1 || m_viewportPosition.y < 0 || m_viewportPosition.y > 1)
            {
                RunInformation.DeathrReason = RunInformation.GetKillReason(KillReason.SPACE);
                m_cameraRoot.SetCinematiqueMode(true);
                m_cameraRoot.SetTarget(transform, CameraTriggerType.Player, Vector3.zero, true);
                StartCoroutine(ResetCameraRoutine());
                return;
            }
        }

        // Reset every frame, so a sign change that SetRotation(Transform) makes to initial_speed
        // takes effect on the next orbit step.
        m_speed = initial_speed;

        if (m_powerup != null && !m_lockInput)
        {
            m_cameraRoot.PlayerUI.UpdateChrono(m_powerup.Duration);
        }

        // The visor shows only while turning on a planet or waiting on a bumper.
        Visor.SetActive(m_state == PlayerState.Turning || m_state == PlayerState.BumperWait);

        // These are separate ifs, not else-ifs: when UpdateJumping switches to Flying,
        // UpdateFlying runs in the same frame, because its check comes later.
        if (m_state == PlayerState.Grappin)
        {
            UpdateGrappin();
        }

        if (m_state == PlayerState.StartJump)
        {
            UpdateJumping();
        }

        if (m_state == PlayerState.Turning)
        {
            UpdateTurning();
        }

        if (m_state == PlayerState.Flying)
        {
            UpdateFlying();
        }

        if (m_state == PlayerState.OnShip)
        {
            UpdateShip();
        }

        if(m_state == PlayerState.OnStart)
        {
            UpdateStart();
        }

        if(m_state == PlayerState.HyperJump || m_state == PlayerState.HyperJumpAthmosphere)
        {
            UpdateHyperJump();
        }

        if(m_state == PlayerState.BumperWait)
        {
            UpdateBumper();
        }

        // Saves this frame's position for next frame's direction and orbit-side calculations.
        m_previousDirection = transform.position;
    }

    /// <summary>
    /// Leaves cinematic mode after one second of scaled time.
    /// </summary>
    IEnumerator ResetCameraRoutine() {
        yield return new WaitForSeconds(1);
        m_cameraRoot.SetCinematiqueMode(false);
    }

    /// <summary>
    /// Assumes the current planet is a JumperBumper; the bot stays aligned with the bumper's up
    /// axis until a tap outside the UI bumps and jumps with the bumper's force.
    /// </summary>
    void UpdateBumper() {
        JumperBumper bump = m_planet as JumperBumper;

        transform.up = m_planet.transform.up;

        if (Input.GetMouseButtonDown (0) && IsUIClic () == false) {
            bump.Bump (this);
            Jump (bump.JumpForce);
        }
    }

    private void SetState(PlayerState state)
    {
        m_state = state;
        if(OnStateChange!=null)
        {
            OnStateChange(m_state);
        }
    }

    /// <summary>
    /// The current world updates the hyperjump each frame. Only in HyperJump, not in the atmosphere
    /// state, does an empty fuel tank kill the bot.
    /// </summary>
    void UpdateHyperJump()
    {
        m_cameraRoot.CurrentWorld.UpdateHyperJump(this);

        if(m_state == PlayerState.HyperJump && Tanker.CurrentFuelCharge <= 0)
        {
            m_hyperFlyEvt.stop(FMOD.Studio.STOP_MODE.ALLOWFADEOUT);
            // Remaining asteroids equal the current wave's BeltCount minus AsteroidLineCollide,
            // with the wave looked up at index GetCurrentWave()-1; with 12 and 5 the message and
            // the save both get 7.
            RunInformation.DeathrReason = TranslationBase.Instance.GetTranslationFor("Kill_Fuel",new string[]{LocalSaveData.instance.AsteroidDestroyCount.ToString(),(m_level.Waves[m_level.GetCurrentWave()-1].BeltCount - LocalSaveData.instance.AsteroidLineCollide).ToString()});
            LocalSaveData.instance.AsteroidRemainingCount = m_level.Waves[m_level.GetCurrentWave()-1].BeltCount - LocalSaveData.instance.AsteroidLineCollide;
            Kill("Death_Explode");
            FMODUnity.RuntimeManager.PlayOneShot("event:/SD/Bot/SFX_Bot_Asteroid_Death_01");
            m_cameraRoot.HyperJumpRoot.ApplyShaderFactor(0,0.25f);
        }
    }

    public void SetHyperjumpParameters() {
        Tanker.SetHyperjumpParameters();
    }

    /// <summary>
    /// Advances the music progression to the wave after the current one and adds a small continuous
    /// upward force of 10.
    /// </summary>
    public void OnEnterAthmosphere()
    {
        AudioControler.instance.SetProgression(m_level.GetCurrentWave()+1);

        {
            m_level.OnEnterAthmosphere();
        }
        
        _rigidbody.AddForce(new Vector2(0, 10));
    }

    /// <summary>
    /// Switching to HyperJumpAthmosphere also ends the empty-fuel check in UpdateHyperJump, which
    /// applies only in HyperJump.
    /// </summary>
    public void HyperjumpSafeArea() {
        m_level.EnterHyperSafeArea();
        Tanker.Safe = true;
        _rigidbody.AddForce(new Vector2(0, 10));
        SetState(PlayerState.HyperJumpAthmosphere);
    }

    /// <summary>
    /// Counts down the no-gravity phase after a jump, then hands over to flying.
    /// </summary>
    void UpdateJumping()
    {
        m_startJumpTimer-= Time.deltaTime;
        if (m_startJumpTimer < 0) {
            SetFlyingState();
        }
    }

    /// <summary>
    /// Keeps up to ten recent distances to the grapple target. Until ten exist, each frame only
    /// appends. After that, if any stored distance is greater than the current one, the bot is
    /// still closing in, so the value is appended and the oldest dropped. If none is greater, for
    /// example ten samples all at or below 3.0 with the current 3.0, the target's OnCollid is
    /// called to finish the grapple. That cannot happen before the eleventh frame after a reactor
    /// use, because UseReactor resets the list.
    /// </summary>
    void UpdateGrappin()
    {
        m_cameraRoot.SetTarget(transform,CameraTriggerType.Player);
        if(m_nearestPlanets.Count > 0) {
            float dist = (transform.position - m_nearestPlanets[0].transform.position).magnitude;

            if(m_previousDistToGrappin == null) m_previousDistToGrappin = new List<float>();
            if(m_previousDistToGrappin.Count >= 10)
            {
                foreach(var item in m_previousDistToGrappin)
                {
                    if(item > dist)
                    {
                        m_previousDistToGrappin.Add(dist);
                        if(m_previousDistToGrappin.Count > 10)
                        {
                            m_previousDistToGrappin.RemoveAt(0);
                        }
                        return;
                    }
                }
                m_nearestPlanets[0].OnCollid(this);
            }
            m_previousDistToGrappin.Add(dist);   
        }
    }

    /// <summary>
    /// Flying update. A failed bottle update costs the shield, which grapples toward the nearest
    /// planet within 200 units with 0.5 s of invulnerability, or kills the bot if no shield is
    /// available or a power-up is active. Otherwise taps go to the Propulsor, the esquivator or the
    /// reactor, and the bot then aims at the nearest planet, has its drag adjusted and faces its
    /// motion.
    /// </summary>
    void UpdateFlying()
    {
        bool HaveCharge = Reactor.ChargeCount() > 0;
        if (!Bottle.UpdateBottle(HaveCharge))
        {
            if(Shield.gameObject.activeInHierarchy && m_powerup == null)
            {
                Shield.OnConsume(this);
                OnConsumeItem(ItemConsumeType.BONUS_SHIELD);
                if (m_state == PlayerState.Flying || m_state == PlayerState.StartJump && !m_lockInput)
                {
                    m_previousDistToGrappin = new List<float>();
                    GetNearestPlanet(transform.position, 200);
                    UseReactor();
                    m_invulnerabiltyTimer = 0.5f;
                }
            }
            else
            {
                RunInformation.DeathrReason = RunInformation.GetKillReason(KillReason.SPACE);
                Kill ("Death");
            }
            return;
        }
        if(m_powerup!=null && m_powerup.PowerType == PowerUpType.Propulsor)
        {
            // The Propulsor flight uses heavy drag, and each tap adds an upward impulse of 60.
            _rigidbody.drag = 12;
            if (Input.GetMouseButtonDown(0))
            {
                _rigidbody.AddForce(new Vector2(0, 1) * 60, ForceMode2D.Impulse);
                (m_powerup as Propulsor).OnTap();
            }
        }
        else if (m_powerup != null && m_powerup.PowerType == PowerUpType.esquivator)
        {
            if (Input.GetMouseButtonDown(0) && !IsUIClic())
            {
                Esquivator esquivator = m_powerup as Esquivator;
                esquivator.Switch(this);
            }
            // The camera leads to the side opposite the bot: +6 on x when it is on the left, -6
            // otherwise, always 12 up.
            m_cameraRoot.SetTarget(transform,CameraTriggerType.Player,new Vector3((m_powerup as Esquivator).OnLeft? 6 : -6, 12, 0));
            m_cameraRoot.SetPosition(transform.position + new Vector3(((m_powerup as Esquivator).OnLeft ? 1 : -1) * 6,12,0));

        }
        else if (Input.GetMouseButtonDown(0) && !IsUIClic() && m_nearestPlanets.Count>0 && !m_lockInput)
        {
            if (Reactor.ChargeCount() > 0) {

                // Every power-up except Eclator checks the line of sight, so with Eclator a
                // Pickmob in between does not block the target.
                bool checkRay = m_powerup == null || m_powerup.PowerType != PowerUpType.Eclator;
                GetNearestPlanet(transform.position, 40, checkRay);
                if (m_nearestPlanets.Count > 0) {
                    UseReactor();
                    ChallengeManager.OnReactorConsume();
                    Reactor.UseCharge();
                    // The return skips aiming, drag and rotation for the frame in which the
                    // reactor fires.
                    return;
                }
            }
            else
            {
                Reactor.OnNoCharge();
            }
        }
        PointNearestPlanet();
        if (_rigidbody.velocity.magnitude < SpeedDragCancel) {
            _rigidbody.drag = 0.2f;
        }
        if (_rigidbody.velocity.magnitude < SpeedDragCancel/2.0f) {
            _rigidbody.drag = 0f;
        }

        // Points from the current position back to last frame's, opposite the motion; rotation
        // updates only when the frame's displacement exceeds 0.015 units, which avoids jitter when
        // nearly still.
        Vector3 direction = -(transform.position - m_previousDirection);
        if(direction.magnitude > 0.015f)
        {
            SetRotation (direction);
        }
        

    }

    public void Freeze() {
        _rigidbody.velocity = Vector2.zero;
    }

    /// <summary>
    /// Grapples toward m_nearestPlanets[0], but only from Flying or StartJump with a candidate
    /// available. Velocity is zeroed so the impulse alone sets the new path, drag is set to 0 so it
    /// is not bled off, and the distance window is reset for UpdateGrappin. SetState(Grappin) is
    /// called twice, so listeners receive Grappin twice.
    /// </summary>
    void UseReactor()
    {
        if((m_state == PlayerState.Flying || m_state == PlayerState.StartJump) && m_nearestPlanets.Count > 0) {
            SetState(PlayerState.Grappin);
			string eventName = "event:/SD/Bot/SFX_Bot_Reactor_Tap_01";
		    FMODUnity.RuntimeManager.PlayOneShot(eventName);
            _rigidbody.velocity = Vector2.zero;
            _rigidbody.AddForce((m_nearestPlanets[0].transform.position - transform.position).normalized * Reactor.ReactorForce, ForceMode2D.Impulse);
            // The visual uses the negated direction, the same convention as UpdateFlying's
            // direction.
            SetRotation(-(m_nearestPlanets[0].transform.position - transform.position).normalized);
            Bottle.OnUseReactor();
            m_previousDistToGrappin = new List<float>();
            SetState(PlayerState.Grappin);
            m_startJumpTimer = 20.15f;

            _rigidbody.drag = 0;
        }
    }
        
    /// <summary>
    /// Refreshes the candidate list within 40 units every frame. When the best candidate changes,
    /// the old marker is closed, a pooled marker is placed on the new one and the mini UI is shown.
    /// When no candidates remain, the marker and mini UI are removed once.
    /// </summary>
    void PointNearestPlanet(bool activeReactor = true)
    {
        m_nearestPlanets.Clear();
        GetNearestPlanet(transform.position, 40);
        if(m_nearestPlanets.Count>0) {
            // Choose nearest target
            if (m_nearestPlanet != m_nearestPlanets[0]) {
                m_nearestPlanet = m_nearestPlanets [0];
                ResetReactorTarget (false);
                GameObject target = PoolManager.instance.GetObject (reactorTarget, m_nearestPlanet.transform.position, Quaternion.identity);
                m_currentReactorTarget = target.GetComponent<ReactorTarget> ();

                //Show reactor minUI
                m_miniReactorUI.gameObject.SetActive(true);
            }

            m_miniReactorUI.SetTarget (m_nearestPlanet.transform, transform, m_cameraRoot.mainCamera);
        }
        else {
            if(m_nearestPlanet != null) {
                ResetReactorTarget(false);
                m_nearestPlanet = null;
                m_miniReactorUI.gameObject.SetActive (false);
            }
        }
    }

    /// <summary>
    /// Rebuilds m_nearestPlanets from every level planet, ordered by distance × 100 /
    /// DistanceWeigt, with the current planet's weight quartered so its score grows fourfold. A
    /// planet 10 units away with weight 1 scores 1000, while the current planet at 5 units scores
    /// 2000 and sorts after it.
    /// </summary>
    void GetNearestPlanet(Vector3 centerPosition, float margin = 30f,bool checkRaycast = false)
    {
        m_nearestPlanets = new List<Planet>(m_level.GetAllPlanet());
        m_nearestPlanets.Sort((t1, t2)=>
        {
            if((t1.transform.position - centerPosition).magnitude*100 / (t1.DistanceWeigt * (t1 == m_planet? 0.25f : 1))
            < (t2.transform.position - centerPosition).magnitude * 100 / (t2.DistanceWeigt * (t2 == m_planet? 0.25f : 1))) return -1;
            return 1;
        });
        // Walking backwards lets RemoveAt drop entries without shifting the indices still to
        // visit; untargetable planets and those farther than margin from centerPosition are
        // removed.
        for(int i = m_nearestPlanets.Count -1; i >= 0; i--)
        {
            Planet planet = m_nearestPlanets[i];

            if(!planet.Targetable)
            {
                m_nearestPlanets.RemoveAt(i);
                continue;
            }
            if((planet.transform.position - centerPosition).magnitude > margin)
            {
                m_nearestPlanets.RemoveAt(i);
                continue;
            }

            // The ray starts at the bot, not at centerPosition, and has the length of margin. Hits
            // are checked in the order returned: a Pickmob before any Planet or Bumper removes the
            // candidate, a Planet or Bumper first keeps it, and hits without a collider are
            // skipped.
            if(checkRaycast) {
                // Check for ennemy in-between
                int mask = (int)Mathf.Pow(2,LayerMask.NameToLayer("Default"));

                RaycastHit2D[] hits = Physics2D.RaycastAll(transform.position,(planet.transform.position - transform.position),margin,mask);
                
                foreach(RaycastHit2D hit in hits)
                {
                    if(hit.collider == null)
                        continue;
                    if(hit.collider.tag == "Pickmob")
                    {
                        m_nearestPlanets.RemoveAt (i);
                        break;
                    }
                    if(hit.collider.tag == "Planet" || hit.collider.tag == "Bumper")
                    {
                        break;
                    }
                }
            }
        }

        
    }

    /// <summary>
    /// Advances the launch pad by scaled time while the bot is on the starting pad.
    /// </summary>
    void UpdateStart()
    {
        Launcher.Advance(Time.deltaTime);
    }

    public void SkipJump()
    {
        m_level.OnPrepareFirstJump();
    }

    /// <summary>
    /// Waits for the pad's reactor to open when the pad has one enabled, then tells the challenges
    /// and the level that the first jump is being prepared.
    /// </summary>
    public IEnumerator OnChargeTakeOffCoroutine()
    {
        if(Launcher.PadElements!=null && Launcher.PadElements.activateReactor) {
            yield return StartCoroutine(Launcher.PadElements.PadHyperJumpReactor.OpenCoroutine(Charac.GetStartJumpData()));
        }

        ChallengeManager.OnJumpStart();
        m_level.OnPrepareFirstJump();
    }

    public void OnCancelJump() {
        Launcher.Cancel();

        m_cameraRoot.OnJumpCancel();
    }

    /// <summary>
    /// percent is the launch rating from the pad. The 1.3 s of invulnerability covers the takeoff,
    /// and the statistics are saved as the run starts.
    /// </summary>
    public void OnPadTakeOff(float percent) {
        m_cameraRoot.OnJumpConfirm();

        AudioControler.instance.PlayMusic("event:/MUSIC/MUS_Cosmobot_01");
        
        FMODUnity.RuntimeManager.PlayOneShot("event:/SD/Bot/SFX_Bot_LaunchBase_01");
        m_hyperFlyEvt = FMODUnity.RuntimeManager.CreateInstance("event:/SD/Bot/SFX_Bot_HyperFly_01");
        m_hyperFlyEvt.start();

        m_invulnerabiltyTimer = 1.3f;
        StartCoroutine(TakeOffRoutine(percent));

        RunInformation.OnStartRun();
        Shield.FirstJump(this);
        Tanker.FirstJump(this);
        Charac.SaveStatistics();
    }

    /// <summary>
    /// From wave 1 on, the hyperjump visuals start at once; the level's FirstJump follows one
    /// scaled second later.
    /// </summary>
    public void ConsumeItems() {
        Reactor.FirstJump(this);
        CashMachine.FirstJump(this);

        if(m_level.GetCurrentWave() > 0) {
            m_cameraRoot.HyperJumpRoot.StartHyperJump();
            m_cameraRoot.HyperJumpRoot.ApplyShaderFactor(1.0f,0.25f);
        }

        StartCoroutine(TakeOffToSpace());

    }

    private IEnumerator TakeOffToSpace() {
        yield return new WaitForSeconds(1);
        m_level.FirstJump();
    }

    /// <summary>
    /// Ratings above 0.97 count as perfect, so 0.98 is perfect and 0.97 is not; the pad reactor
    /// closes with that flag only if the start-jump upgrade is above 0 and the pad has its reactor
    /// enabled.
    /// </summary>
    IEnumerator TakeOffRoutine(float percent)
    {
        if(LocalSaveData.instance.GameMode == LevelState.DailyChallenge)
        {
            PlayerTrail.ChangeTrailStat(0);
        }

        if(percent > 0.97f) {
            m_cameraRoot.PlayerUI.PlayPerfect();
            ChallengeManager.OnPerfectStart();
            if(Launcher.PadElements!=null && Charac.GetUpgradeLevel(UpgradeButtonType.STARTJUMP) > 0 && Launcher.PadElements.activateReactor) {
                StartCoroutine(Launcher.PadElements.PadHyperJumpReactor.CloseCoroutine(percent,true));
            }
        }
        else {
            if(Launcher.PadElements!=null && Charac.GetUpgradeLevel(UpgradeButtonType.STARTJUMP) > 0 && Launcher.PadElements.activateReactor) {
                StartCoroutine(Launcher.PadElements.PadHyperJumpReactor.CloseCoroutine(percent,false));
            }
        }

        yield return new WaitForSeconds(1.2f);

        ChallengeManager.OnTakeOff();
        // Waits for the level's first-jump coroutine before the bot leaves, at 2.05 times
        // force_jump (102.5 with the default 50).
        yield return m_level.StartFirstJump(percent, Charac.GetStartJumpData());

        Instantiate<GameObject>(HyperJumpFeedback, FeetPosition.position, FeetPosition.rotation);
        Jump(force_jump*2.05f);

        if(LocalSaveData.instance.GameMode == LevelState.DailyChallenge)
        {
            PlayerTrail.ChangeTrailStat(0);
        }
        _rigidbody.drag = 0;
        Bottle.ConsumeOxygen = false;
        // Set directly rather than through SetState, so OnStateChange listeners are not told of
        // this state.
        m_state = PlayerState.HyperJumpAthmosphere;

        yield return new WaitForSecondsRealtime(0.95f);

    }

    public void OnhitPinata(PadPunchingBag padPunchingBag)
    {
        StartCoroutine(padPunchingBag.AddContent(Launcher.GetValue()));
    }

    /// <summary>
    /// On the ship, the first tap outside the UI after the one-second delay starts the hyperjump.
    /// </summary>
    void UpdateShip()
    {
        m_stateTimer -= Time.deltaTime;
        if(Input.GetMouseButtonDown(0) && m_stateTimer < 0 && !IsUIClic()) {

            m_hyperFlyEvt = FMODUnity.RuntimeManager.CreateInstance("event:/SD/Bot/SFX_Bot_HyperFly_01");
            m_hyperFlyEvt.start();

            m_stateTimer = float.MaxValue;
            SetHyperjumpParameters();
            StartCoroutine(HyperjumpRoutine());
        }
    }

    /// <summary>
    /// Hyperjump launch. Time is slowed during a 2.5 s real-time wait, then the bot enters
    /// HyperJump, the hyperfly sound is restarted with the old instance stopped and released first,
    /// and an impulse of force_hyperjump is applied along transform.up. After 0.1 scaled seconds
    /// the world is changed and the camera pulls back.
    /// </summary>
    IEnumerator HyperjumpRoutine() {
		FMODUnity.RuntimeManager.PlayOneShot("event:/SD/Bot/SFX_Bot_HyperLauch_01");
        m_level.StartHyperjump();
        m_cameraRoot.SetTarget(transform,CameraTriggerType.Player, new Vector3(0,5,0));
        TweenCameraSize.AddTween(m_cameraRoot.mainCamera.gameObject,m_cameraRoot.mainCamera.orthographicSize,15,0.3f).UnscaledTime = true;

        VisualShadow.SetActive(false);
        m_startJumpTimer = 0.15f;

        FXsUtilities.Play(OverpowerFX);

        TimeManager.instance.SetTimeScale(0.05f, 2.5f);
        yield return new WaitForSecondsRealtime(2.5f);
        SetState(PlayerState.HyperJump);
        _animator.SetBool(OnHyperJump, true);
        m_cameraRoot.HyperJumpRoot.ApplyShaderFactor(1,0.25f);

        TimeManager.instance.SetTimeScale(1, float.MaxValue);

        Instantiate<GameObject>(HyperJumpFeedback, FeetPosition.position, FeetPosition.rotation);
        m_hyperFlyEvt.stop(FMOD.Studio.STOP_MODE.ALLOWFADEOUT);
        m_hyperFlyEvt.release();
        m_hyperFlyEvt = FMODUnity.RuntimeManager.CreateInstance("event:/SD/Bot/SFX_Bot_HyperFly_01");
        m_hyperFlyEvt.start();

        _isWaitingForLaunch = false;
        _rigidbody.bodyType = RigidbodyType2D.Dynamic;
            _rigidbody.drag = 0;
            _rigidbody.AddForce(transform.up * force_hyperjump, ForceMode2D.Impulse);
        PlayerTrail.ChangeTrailStat(3);
        
        yield return new WaitForSeconds(0.1f);
        TimeManager.instance.SetTimeScale(0, 0.2f);
        m_level.ChangeWorld();
        TweenCameraSize.AddTween(m_cameraRoot.mainCamera.gameObject,m_cameraRoot.mainCamera.orthographicSize,15,0.8f);
        m_cameraRoot.SetTarget(transform,CameraTriggerType.Player, new Vector3(0,10,0));

    }

    /// <summary>
    /// Called from Land when landing in the atmosphere state. Input stays locked for 1.25 real
    /// seconds, or is left locked in the tutorial. From wave 1 on, story progression becomes at
    /// least 3 and the hyperjump visuals stop.
    /// </summary>
    void OnHyperLand()
    {
        EnableWorldParalax();

        m_hyperFlyEvt.stop(FMOD.Studio.STOP_MODE.ALLOWFADEOUT);
        Instantiate<GameObject>(HyperLandFeedback, VisualRoot.position, VisualRoot.rotation);
        FMODUnity.RuntimeManager.PlayOneShot("event:/SD/Bot/SFX_Bot_FirstLanding_01");

        AudioControler.instance.SetProgression(m_level.GetCurrentWave()+1);
        
        {
            m_level.SetMeterRootInfo();
        }

        TimeManager.instance.SetTimeScale(0.05f, 1);
        m_lockInput = true;

        if(m_level.State != LevelState.Tuto)
        {
            StartCoroutine(LockInputRoutine(false, 1.25f));
        }
        
		m_cameraRoot.CurrentWorld.EnteredAthmospher = true;
		m_cameraRoot.CurrentWorld.GlobalBG.GetComponent<ParalaxRoot>().enabled = true;

        int storyPorgression = CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt("StoryProgression", 0);
        if(m_level.GetCurrentWave() > 0)
        {
            SaveManager.SetInt("StoryProgression",Mathf.Max(storyPorgression, 3));

            m_cameraRoot.HyperJumpRoot.StopHyperJump();
        }

        // Outside daily challenges, a wave beyond the saved best opens the new-wave dialogue and
        // any other wave from 1 on shows the world banner. The comparison runs before SetBestWave,
        // so it sees the previous best.
        if (LocalSaveData.instance.GameMode != LevelState.DailyChallenge && m_level.GetCurrentWave() > 0)
        {
            if(Charac.GetBestWave() < m_level.GetCurrentWave())
            {
                    m_cameraRoot.Dialogue.OnNewWave(m_level.GetCurrentWave());
            }
            else
            {
                StartCoroutine(NewWorldUI());
            }
        }

        Charac.SetBestWave(m_level.GetCurrentWave());
    }

    /// <summary>
    /// Shows nothing at wave 0.
    /// </summary>
    IEnumerator NewWorldUI() {
        if(m_level.GetCurrentWave()!=0) {
			FMODUnity.RuntimeManager.PlayOneShot("event:/SD/UI/SFX_UI_PowerUp_New_01");
            var canvas = Instantiate(WorldUIPrefab);
            var uiScript = canvas.GetComponentInChildren<WorldEnterRoot>();
            uiScript.Initialise(m_level.GetCurrentWave());

            yield return new WaitForSeconds(0.3f);
        }
    }

    public void LockInput(bool Locked)
    {
        m_lockInput = Locked;
    }

    public void LockInputFor(float duration) {
        LockInput(true);
        StartCoroutine(LockInputRoutine(false,duration));
    }

    /// <summary>
    /// Uses real time, so slow motion set by the caller does not stretch the delay.
    /// </summary>
    IEnumerator LockInputRoutine(bool lockInput, float delay)
    {
        yield return new WaitForSecondsRealtime(delay);
        m_lockInput = lockInput;
    }

    void EnableWorldParalax()
    {
		m_cameraRoot.CurrentWorld.ActivateParalax(true);
    }

    /// <summary>
    /// Counts a tap as a UI tap when it lands in the top or bottom 5% of the viewport, for example
    /// y = 0.97, or when an EventSystem raycast at the pointer hits any object on the UI or
    /// LoadingScene layer.
    /// </summary>
    public bool IsUIClic()
    {
        PointerEventData eventDataCurrentPosition = new PointerEventData(EventSystem.current);
        eventDataCurrentPosition.position = Input.mousePosition;
        Vector3 result = m_cameraRoot.mainCamera.ScreenToViewportPoint(Input.mousePosition);

        if (result.y > 0.95f || result.y < 0.05f) {
            return true;
        }

        List<RaycastResult> results = new List<RaycastResult>();
        EventSystem.current.RaycastAll(eventDataCurrentPosition, results);
        foreach (RaycastResult res in results) {
            if(res.gameObject.layer == LayerMask.NameToLayer("UI") || res.gameObject.layer == LayerMask.NameToLayer("LoadingScene")) {
                return true;
            }
        }
        return false;
    }

    public void StopRotation()
    {
        _isWaitingForLaunch = true;
    }

    /// <summary>
    /// While on a planet, a tap outside the UI with input unlocked jumps with the bonus included.
    /// Otherwise the bot orbits by m_speed × dt / the planet's x scale degrees: at speed -10, dt
    /// 0.02 and scale 2 it moves 0.1 degrees, so bigger planets turn more slowly. The step's
    /// absolute value is added to m_rotatedAngle even in forced-rotation mode.
    /// </summary>
    void UpdateTurning()
    {
        if (!IsUIClic() && !m_lockInput && Input.GetMouseButtonDown(0))
        {
            Jump(force_jump + forceJumpBonus);
        }
        else
        {
            if (_isWaitingForLaunch || m_planet == null) return;


            if (forceRotation) {
                transform.RotateAround (m_planet.transform.position, Vector3.forward, setAngle - m_lastAngle);
                m_lastAngle = setAngle;
            } else {
                transform.RotateAround (m_planet.transform.position, Vector3.forward, m_speed * Time.deltaTime / m_planet.transform.localScale.x);
                transform.up = transform.position - m_planet.transform.position;
            }

            m_rotatedAngle += Mathf.Abs(m_speed * Time.deltaTime / m_planet.transform.localScale.x);

            // Past 45 degrees the three pastilles are refreshed every frame with the nearest
            // planets within 50 units of the current planet, without a line-of-sight check;
            // missing slots are hidden.
            if (m_rotatedAngle > 45) {
                // Fill planete Ui
                GetNearestPlanet(m_planet.transform.position,50);
                for(int i = 0; i < 3; i++)
                {
                    if(m_nearestPlanets.Count > i)
                    {
                        m_planetePastille[i].SetTarget(m_nearestPlanets[i].transform,m_planet.transform,m_cameraRoot.mainCamera);
                    }
                    else
                    {
                        m_planetePastille[i].gameObject.SetActive(false);
                    }
                }
            }
            // A bursting planet breaks once the turned angle exceeds the absolute value of its
            // BreakAngle: the bot jumps first, so the planet gets OnJump before it is destroyed.
            if( m_planet.PlanetStyle == PlanetType.Bursting) {
                m_planet.SetBurstAngle(m_rotatedAngle);
                if(m_rotatedAngle > Mathf.Abs(m_planet.BreakAngle)) {
                    Jump(force_jump);
                    DestroyPlanet ();
					FMODUnity.RuntimeManager.PlayOneShot("event:/SD/Enemy/SFX_Enemy_PlanetBomb_Explode_01");
                }
            }
        }
    }

    /// <summary>
    /// Only the visual root turns, about z, to the angle of the given direction; the physics
    /// transform keeps its orientation.
    /// </summary>
    public void SetRotation(Vector3 LookDirection) {
        VisualRoot.transform.rotation = Quaternion.Euler(0,0, MelleriaTools.GetAngle(LookDirection));
    }

    /// <summary>
    /// Launches along transform.up, which Land and UpdateTurning keep pointing away from the
    /// planet's centre. The body becomes dynamic with InitialDrag, the planet is told of the jump,
    /// and the state becomes StartJump with NoGravityDuration, or 20.15 s when the Destructor is
    /// active.
    /// </summary>
    void Jump(float jumpForce)
    {
		FMODUnity.RuntimeManager.PlayOneShot("event:/SD/Bot/SFX_Bot_Dash_01");
        DefaultMagnetor.OnJump();

        foreach(ReactorUIPastille reactUI in m_planetePastille)
        {
            reactUI.gameObject.SetActive(false);
        }

        if (m_planet != null) {
            m_planet.OnJump();

        }

        VisualShadow.SetActive(false);
        PlayerTrail.ChangeTrailStat(2);
        Instantiate(JumpFeedback, VisualRoot.position, VisualRoot.rotation);

        _isWaitingForLaunch = false;
        _rigidbody.bodyType = RigidbodyType2D.Dynamic;
        _rigidbody.drag = InitialDrag;
        _rigidbody.AddForce(transform.up * jumpForce, ForceMode2D.Impulse);

        _animator.SetBool(IsJumpingHash, true);
        // From the starting pad the camera always follows with an offset of 8; otherwise it
        // follows with an offset of 5, but only when there is no planet or the planet allows
        // camera targeting.
        if (m_state != PlayerState.OnStart)
        {
            if(m_planet == null || m_planet.CameraTargettable == true)
            {
                m_cameraRoot.SetTarget(transform,CameraTriggerType.Player, new Vector3(0,5,0));
            }
        }
        else {
            m_cameraRoot.SetTarget(transform,CameraTriggerType.Player, new Vector3(0,8,0));
        }

        UnityEngine.Object.Instantiate(JumpFeedback, VisualRoot.position, VisualRoot.rotation);

        SetState(PlayerState.StartJump);
        m_startJumpTimer = NoGravityDuration;

        if(m_powerup!=null && m_powerup.PowerType == PowerUpType.Destructor) {
            m_startJumpTimer = 20.15f;
        }

    }

    /// <summary>
    /// Relaunch without the jump sound, feedback or planet notice; velocity is cleared first, so
    /// the impulse alone sets the new path, and StartJump lasts 0.5 s.
    /// </summary>
    public void Addforce(float jumpForce) {
        _isWaitingForLaunch = false;
        _rigidbody.bodyType = RigidbodyType2D.Dynamic;
        _rigidbody.drag = InitialDrag;
        _animator.SetBool(IsJumpingHash, true);
        _rigidbody.velocity = Vector2.zero;
        _rigidbody.AddForce(transform.up * jumpForce,ForceMode2D.Impulse);
        SetState(PlayerState.StartJump);
        m_startJumpTimer = 0.5f;

    }

    /// <summary>
    /// Snaps the bot onto a planet. The bottle is refilled, a hyperjump landing is handed to
    /// OnHyperLand, and other landings get a squash-scale tween unless the target is a bumper. Then
    /// the body is stopped and made kinematic so it orbits under UpdateTurning only, and the state
    /// becomes Turning.
    /// </summary>
    public void Land(CircleCollider2D planetCollider)
    {
        m_rotatedAngle = 0;
        DefaultMagnetor.OnDefaultLand();

        ResetReactorTarget(false);
        m_miniReactorUI.gameObject.SetActive(false);
   
        PlayerTrail.ChangeTrailStat(1);
        Bottle.Refill();
        RunInformation.OnLand();

        if(m_state == PlayerState.HyperJumpAthmosphere)
        {
            OnHyperLand();
        }
        else
        {
            var bumper = planetCollider.gameObject.GetComponent<JumperBumper>();
            if(bumper == null)
            {
                List<Keyframe> keyFrames = new List<Keyframe>();
                keyFrames.Add(new Keyframe(0, 0, 0, 0));
                keyFrames.Add(new Keyframe(1, 1, 2, 0));
                TweenScaleTime.AddTween(gameObject, 0.15f, 1, 0.25f, keyFrames.ToArray());
            }
        }

        if(planetCollider == null)
        {
            return;
        }

        m_rotatedAngle = 0;

        SetState(PlayerState.Turning);
        VisualShadow.SetActive(true);
        _rigidbody.velocity = Vector2.zero;
        _rigidbody.bodyType = RigidbodyType2D.Kinematic;
        Vector3 fromPlanet = transform.position - planetCollider.transform.position;
        float radius = planetCollider.radius;
        Vector3 scale = planetCollider.transform.lossyScale;
        float planetRadius = radius * scale.x;
        CircleCollider2D collider = GetComponentInChildren<CircleCollider2D>();
        float botColliderRadius = collider.radius * 0.1f;
        // Distance from the centre is the planet radius × x scale, plus a tenth of the bot's
        // collider radius, plus OrbitOffset. With radius 1, scale 3, bot radius 2 and the default
        // -0.1 that is 3 + 0.2 - 0.1 = 3.1. Only the x scale is read.
        transform.position = planetCollider.transform.position + fromPlanet.normalized * (planetRadius + botColliderRadius + OrbitOffset);
        _animator.SetBool(IsJumpingHash, false);
        _animator.SetBool(OnHyperJump, false);

        m_planet = planetCollider.gameObject.GetComponent<Planet>();
        // Picks the orbit direction from the approach before transform.up is re-aimed outward.
        SetRotation(planetCollider.transform);
        transform.up = transform.position - planetCollider.transform.position;

        if (m_planet)
        {
            if (m_planet.PlanetStyle != PlanetType.Bumper)
            {
                ChallengeManager.OnLand();
            }
            if(m_planet!=null && m_planet.CameraTargettable == true)
            {
                m_cameraRoot.SetTarget(m_planet.transform,CameraTriggerType.Target, new Vector3(0,5,0));
                float zoom = m_planet.CameraZoom;
                // PlanetTools.IsIphoneX adds 4 to the planet's zoom.
                if(PlanetTools.IsIphoneX()) zoom+=4f;
                TweenCameraSize tweener = TweenCameraSize.AddTween(m_cameraRoot.mainCamera.gameObject , m_cameraRoot.mainCamera.orthographicSize , zoom , 0.8f);
                tweener.UnscaledTime = true;
            }

            // The refill is the planet's charge times the reactor amplifier, truncated: 3 × 1.5
            // gives 4.
            Reactor.Refill ((int) (m_planet.GiveCharge()*Charac.GetReactorAmpli()));

            if (m_planet.PlanetStyle == PlanetType.Normal || m_planet.PlanetStyle == PlanetType.Bursting) {
                Instantiate(HitFeedbacks [0], VisualRoot.position , VisualRoot.rotation);
				FMODUnity.RuntimeManager.PlayOneShot("event:/SD/Bot/SFX_Bot_Landing_01");
                // Bursting planets play the landing sound a second time.
                if(m_planet.PlanetStyle == PlanetType.Bursting) {
				    FMODUnity.RuntimeManager.PlayOneShot("event:/SD/Bot/SFX_Bot_Landing_01");
                }
            
                m_planet.PlayImpact(transform.position);
            }
        }
        
        if(m_powerup!=null) {
            m_powerup.OnLand(m_planet);
        }

    }

    /// <summary>
    /// Set directly, without notifying OnStateChange.
    /// </summary>
    public void WaitBumper() {
        _animator.SetBool(IsJumpingHash, true);
        m_state = PlayerState.BumperWait;
    }

    /// <summary>
    /// Returns to Flying after 0.05 s only if nothing else changed the state in between.
    /// </summary>
    public void OnAutoBump()
    {
        SetState(PlayerState.JustBump);
        StartCoroutine(AutoBumpRoutine());
    }

    IEnumerator AutoBumpRoutine()
    {
        yield return new WaitForSeconds(0.05f);
        if (m_state == PlayerState.JustBump)
        {
            SetState(PlayerState.Flying);
        }
    }

    /// <summary>
    /// The level removes the planet before the planet plays its burst.
    /// </summary>
    void DestroyPlanet()
    {
        m_level.DestroyPlanet(m_planet);
        m_planet.Burst();
    }

    /// <summary>
    /// Only the Destructor earns the challenge credit. The planet's position is read before it is
    /// destroyed, so the bot can be placed at its former centre and turned toward the nearest
    /// planet within 80 units before one coin is spawned.
    /// </summary>
    public void DestructorDestroyPlanet() {
        if (m_powerup != null && m_powerup.PowerType == PowerUpType.Destructor)
        {
            ChallengeManager.OnPlanetDestroyed();
        }
        Vector3 planetPosition = m_planet.transform.position;
        DestroyPlanet();
        FMODUnity.RuntimeManager.PlayOneShot("event:/SD/Enemy/SFX_Enemy_PowerUp_Planet_Explode_01");
        transform.position = planetPosition;
        _animator.SetBool(IsJumpingHash, true);
        m_cameraRoot.SetTarget(transform,CameraTriggerType.Player,new Vector3(0,5,0));

        GetNearestPlanet (transform.position,80);
        if (m_nearestPlanets.Count > 0) {
            transform.up = (m_nearestPlanets [0].transform.position - transform.position).normalized;
        }
        for (int i = 0; i < 1; i++)
        {
            GivePieces (transform.position,false);
        }
    }

    /// <summary>
    /// Picks a random horizontal and vertical offset in [-0.5, 0.5], normalised to a unit
    /// direction.
    /// </summary>
    public void GivePieces(Vector3 SpawnPosition, bool instant = false, bool timeScaled = true, int coinMultiplier = -1)
    {
        Vector3 coinOffset = new Vector3(Random.value - 0.5f, Random.value - 0.5f, 0).normalized;
        GivePiecesOffset(SpawnPosition, coinOffset, instant, timeScaled, coinMultiplier);
    }

    /// <summary>
    /// Spawns the coin 3 units along the offset; a multiplier of -1 means the level's multiplier is
    /// used. With instant set, the gold and coin challenge are credited at once and the coin is
    /// initialised with a multiplier of 0, since the amount was already counted.
    /// </summary>
    public void GivePiecesOffset(Vector3 SpawnPosition, Vector3 offset, bool instant, bool timeScaled, int coinMultiplyer = -1) {
        GameObject coinObject = m_level.SpawnCoin(SpawnPosition + offset * 3);
        var coin = coinObject.GetComponent<Coin>();
        int coinMultiplier = coinMultiplyer != -1 ? coinMultiplyer : this.GetCoinMultiplicator;
        if (instant)
        {
            this.RunInformation.ModifyGold(coinMultiplier, false);
            ChallengeManager.OnCoinCollected(coinMultiplier);
            coinMultiplier = 0;
        }
        coin.Initialise(-1, -1, false, coinMultiplier);
        coin.ScaleTime = timeScaled;
        coin.SetRepulse(offset, this);
    }

    /// <summary>
    /// Ship landing. The asteroid counters reset, any active power-up is ended and destroyed, and
    /// Land runs, leaving the state at Turning. Fuel may then be consumed, the state is overridden
    /// to OnShip, the bot is set upright, the camera pulls back and taps are ignored for one
    /// second.
    /// </summary>
    public void LandOnShip(CircleCollider2D collider)
    {
        LocalSaveData.instance.AsteroidLineCollide = -1;
        LocalSaveData.instance.AsteroidDestroyCount = 0;
        LocalSaveData.instance.AsteroidRemainingCount = 0;
        // Uses the UnityEngine.Object bool conversion, which is false for null and for destroyed
        // objects.
        if(m_powerup)
        {
            SetFlyingState();
            forceJumpBonus = 0;
            Destroy(m_powerup.gameObject);
            m_powerup = null;
            m_level.PowerUpFinishedToFuel();
        }

        Land(collider);

        if(Tanker.Consume(this))
        {
            OnConsumeItem(ItemConsumeType.BONUS_FUEL);
        }

        _isWaitingForLaunch = true;
        PlayerTrail.ChangeTrailStat(0);
        SetState(PlayerState.OnShip);

        _rigidbody.velocity = Vector2.zero;
        _rigidbody.angularVelocity = 0;
        _animator.SetBool(OnStopHash, true);
        transform.rotation = Quaternion.identity;
        VisualRoot.transform.rotation = Quaternion.identity;
        m_level.LandOnShip();

        m_cameraRoot.SetCinematiqueMode(false);
        m_cameraRoot.SetTarget(transform,CameraTriggerType.Player, new Vector3(0,20,0));
        TweenCameraSize.AddTween(m_cameraRoot.mainCamera.gameObject,m_cameraRoot.mainCamera.orthographicSize,30,0.4f);
        m_cameraRoot.HyperJumpRoot.StartHyperJump();

        m_stateTimer = 1;
    }

    /// <summary>
    /// Chooses the orbit direction from the sign of the z component of cross(planet − bot, planet −
    /// previous position), which tells on which side of the bot-to-planet line last frame's
    /// position lay. A negative sign mirrors the visual 180° about y and makes the orbit speed
    /// positive; otherwise the speed stays negative.
    /// </summary>
    void SetRotation(Transform current) {
        VisualRoot.transform.localRotation = Quaternion.identity;

        initial_speed = -1 * Mathf.Abs(initial_speed);

        Vector3 fromPlayer = current.position - transform.position;
        Vector3 fromPrevious = current.position - m_previousDirection;

        Vector3 normal = Vector3.Cross(fromPlayer, fromPrevious);

        float direction = normal.z;

        if(direction < 0) {
            VisualRoot.transform.localRotation = Quaternion.Euler(new Vector3(0,180,0));
            initial_speed = Mathf.Abs(initial_speed);
        }
    }

    /// <summary>
    /// Three outcomes. Under Eclator, the monster explodes, one coin spawns and the shield bursts
    /// with the power-up's radius. With no power-up, an active shield and the invulnerability timer
    /// run out, the shield absorbs the hit and, in flight, grapples toward the nearest planet
    /// within 100 units. Anything else goes to Kill. With a non-Eclator power-up active, Kill
    /// strips the power-up and returns false, so none of the death effects play.
    /// </summary>
    public void CollidWithMonster(BaseEnemy monster, bool stopframe = true)
    {
        if (GetPowerType() == PowerUpType.Eclator)
        {
            for (int i = 0; i < 1; i++)
            {
                Vector3 coinOffset = new Vector3(Random.value - 0.5f, Random.value - 0.5f, 0);
                Vector3 coinDirection = (coinOffset).normalized;
                GameObject coinObject = m_level.SpawnCoin(transform.position + coinDirection * 3);
                var coin = coinObject.GetComponent<Coin>();
                coin.Initialise(-1, -1, false, this.GetCoinMultiplicator);
                coin.SetRepulse(coinDirection, this);
            }
            monster.Explode();
            ChallengeManager.OnMineDestroy();
            Eclator ec = m_powerup as Eclator;
            Shield.OnMonsterExplode(this, monster, ec.BurstRadius);

        }
        else if (m_powerup == null && Shield.gameObject.activeInHierarchy && m_invulnerabiltyTimer < 0)
        {
            if(monster.DestroyOnHit) monster.Explode();
            Shield.OnMonsterExplode(this, monster, Shield.BurstRadius);
            FMODUnity.RuntimeManager.PlayOneShot("event:/SD/Enemy/SFX_Enemy_General_Explosion_01");

            if(Shield.OnConsume(this))
            {
                OnConsumeItem(ItemConsumeType.BONUS_SHIELD);
            }
            if (m_state == PlayerState.Flying || m_state == PlayerState.StartJump)
            {
                GetNearestPlanet(transform.position,100);
                UseReactor();
            }
        }
        else
        {
            RunInformation.DeathrReason = RunInformation.GetKillReason(monster.KillReason);
            if (Kill (monster.death_Trigger))
            {
                m_cameraRoot.SetTarget(transform,CameraTriggerType.Player, Vector3.zero);
                TweenCameraSize.AddTween(m_cameraRoot.mainCamera.gameObject,m_cameraRoot.mainCamera.orthographicSize,8,0.2f);
                TimeManager.instance.SetTimeScale(0.1f, 1.5f);
                Instantiate<GameObject>(monster.BurstFX, transform.position, Quaternion.identity);
                if(monster.DestroyOnHit) monster.Explode();

            }
        }

    }

    /// <summary>
    /// Returns false without killing while invulnerable, and arms a 0.2 s window so a second hit
    /// inside it is ignored. An active power-up is removed instead of the life, also returning
    /// false. Otherwise the run stops, gold is paid (doubled with the gold boot, so 35 becomes 70),
    /// collisions are switched off, an analytics event is sent and the game-over call is scheduled.
    /// </summary>
    public bool Kill(string deathTrigger, bool immediate = false)
    {
        if (m_invulnerabiltyTimer > 0)
        {
            return false;
        }
        m_invulnerabiltyTimer = 0.2f;

        if (m_powerup != null)
        {
            m_powerup.RemovePowerUp(false);
            m_cameraRoot.PlayerUI.EnableChrono(false);
            return false;
        }

        m_hyperFlyEvt.stop(FMOD.Studio.STOP_MODE.ALLOWFADEOUT);
        // Unknown triggers, such as the empty string from the credits, play no death sound;
        // Death_Explode also forbids continuing.
        switch (deathTrigger)
        {
            case "Death":
                {
                    FMODUnity.RuntimeManager.PlayOneShot("event:/SD/Bot/SFX_Bot_Death_01");
                    break;
                }
            case "Death_Explode":
                {
                    RunInformation.CanContinue = false;
                    FMODUnity.RuntimeManager.PlayOneShot("event:/SD/Bot/SFX_Bot_Death_01");
                    break;
                }
            case "Death_Laser":
                {
                    FMODUnity.RuntimeManager.PlayOneShot("event:/SD/Bot/SFX_Bot_Death_01");
                    break;
                }
            case "Death_Ennemy":
                {
                    FMODUnity.RuntimeManager.PlayOneShot("event:/SD/Bot/SFX_Bot_Death_01");
                    break;
                }
            default:
                break;
        }

        ChallengeManager.OnBotKilled();
        RunInformation.OnStopRun();
        VisualShadow.SetActive(false);
        // A death during the mega meteor forbids continuing and stops the body with a fixed camera
        // instead of the cinematic one.
        if (m_state != PlayerState.MegaMeteor)
        {
            m_cameraRoot.SetCinematiqueMode(true);
            m_cameraRoot.SetTarget(transform,CameraTriggerType.Player,default(Vector3),true);
        }
        else {
            RunInformation.CanContinue = false;
            _rigidbody.velocity = Vector2.zero;
            m_cameraRoot.SetTarget(transform, CameraTriggerType.Fix, Vector3.zero, true);   
        }
        
        CashMachine.DestroyVisual();

        Tanker.DestroyDrink();
        ResetReactorTarget(true);
        SetState(PlayerState.Dead);

        // The bot counter is not increased in daily challenges; the analytics event reads it after
        // this increase.
        if(LocalSaveData.instance.GameMode != LevelState.DailyChallenge)
        {
            int btc = CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt("BotCount", 0);
            SaveManager.SetInt("BotCount", btc + 1);
        }

        AudioControler.instance.PlayMusic("event:/MUSIC/MUS_GameOver_01");

        int gold = PurchaseSaver.HasGoldBoot()? 2 : 1;
        gold *= RunInformation.GetRunGold();

        Charac.AddGold(gold);
        LootboxManager.instance.OnRunEnded();

        Collider.enabled = false;
        Bottle.Refill();

        _animator.SetTrigger(deathTrigger);
        // Low drag is raised to 2 so the body slows after death.
        if(_rigidbody.drag <= 0.3f) {
            _rigidbody.drag = 2f;
        }

        gameObject.layer = NoCollisionLayer;

        m_planet = null;
        VisualRoot.transform.localRotation = new Quaternion(0, 0, 0, 1);

        {
            Dictionary<string,object> ev = new Dictionary<string, object>();
            ev.Add("BotCount",CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt("BotCount", 0  ).ToString());
            ev.Add("gold",Charac.CurrentGold);
            ev.Add("level",Charac.GetBestWave());
            ev.Add("cost",Charac.GetBestWave());
            ev.Add("Distance", m_level.GetProgression());
            ev.Add("BestDistance",CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetFloat("BestRun"));
            ev.Add("DeathReason",deathTrigger);
            Analytics.CustomEvent("gameOver", ev);
        }

        StartCoroutine(ShowDeathUI(immediate));

        return true;
    }

    /// <summary>
    /// Reverses Kill's collision changes and relaunches the bot upward with force_hyperjump in
    /// HyperJump; m_state is set to Flying directly first, so listeners see only the later
    /// HyperJump change.
    /// </summary>
    public void OnContinue()
    {
        RunInformation.OnContinue();
        m_cameraRoot.PlayerUI.gameObject.SetActive(true);

        TweenCameraSize.AddTween(m_cameraRoot.mainCamera.gameObject,m_cameraRoot.mainCamera.orthographicSize,15,0.2f).UnscaledTime = true;
        m_cameraRoot.SetCinematiqueMode(false);

        _isReadyForFirstLaunch = true;
        _rigidbody.velocity = Vector2.zero;
        m_level.OnContinue();
        GetNearestPlanet(transform.position,200,false);
        m_state = PlayerState.Flying;
        _animator.SetTrigger("OnStop");
        OnConsumeItem(ItemConsumeType.BONUS_SHIELD);
        Collider.enabled = true;
        gameObject.layer = DefaultCollision;
        PlayerTrail.ChangeTrailStat(3);
        _rigidbody.bodyType = RigidbodyType2D.Dynamic;
        _rigidbody.AddForce(new Vector2(0, force_hyperjump), ForceMode2D.Impulse);
        SetRotation(-Vector3.up);
        SetState(PlayerState.HyperJump);
        m_startJumpTimer = 20.15f;

        _rigidbody.drag = 0;

    }

    public bool IsDead()
    {
        return m_state == PlayerState.Dead;
    }

    /// <summary>
    /// Waits 1.5 scaled seconds unless immediate is set, then reports the game over and records the
    /// run's progression.
    /// </summary>
    IEnumerator ShowDeathUI(bool immediate)
    {
        if (!immediate)
        {
            yield return new WaitForSeconds (1.5f);
        }
		m_level.OnGameOver(false);
        Charac.SetBestRun(m_level.GetProgression());
    }

    public bool IsAlive()
    {
        return m_state != PlayerState.Dead;
    }

	public bool IsinGame()
	{
		return m_state != PlayerState.Dead && m_state != PlayerState.OnStart;
	}

    /// <summary>
    /// While flying inside a Gravity trigger, which must be a CircleCollider2D with a PlanetGravity
    /// component, AutoSnap grapples and destroys the trigger so it acts only once. Otherwise the
    /// bottle refills and an impulse pulls toward the centre, or pushes away when Reject is set,
    /// every physics step.
    /// </summary>
    void OnTriggerStay2D(Collider2D collider)
    {
        if(m_state == PlayerState.Flying && collider.CompareTag("Gravity")) {
            float planetRadius = (collider as CircleCollider2D).radius;
            Vector3 scale = collider.transform.lossyScale;
            float colliderRadius = planetRadius * scale.x;
            PlanetGravity planetGravity = collider.GetComponent<PlanetGravity>();

            if(planetGravity.AutoSnap) {
                UseReactor();
                Destroy(collider.gameObject);
            } else {
                Bottle.Refill();
                Vector3 fromPlanet = planetGravity.Reject? transform.position - collider.transform.position : collider.transform.position - transform.position;
                float gap = fromPlanet.magnitude;
                // The gap is normalised by the scaled radius after subtracting the x scale: radius
                // 2 and scale 3 give 6, so a distance of 9 maps to (9 − 3) / 6 = 1 and a distance
                // of 3 maps to 0.
                float normalizedGap = ((gap - scale.x) / colliderRadius);
                float gravity = planetGravity.GetGravity(normalizedGap);
                _rigidbody.AddForce(fromPlanet .normalized * gravity , ForceMode2D.Impulse );
            }
        }
    }

    /// <summary>
    /// Triggers and solid collisions both forward to any IJumperCollider on the other collider.
    /// </summary>
    void OnTriggerEnter2D(Collider2D collider)
    {
        IJumperCollider ijc = collider.GetComponent<IJumperCollider>();
        if(ijc != null)
        {
            ijc.OnCollid(this);
        }
    }

    void OnCollisionEnter2D(Collision2D collision)
    {
        IJumperCollider ijc = collision.collider.GetComponent<IJumperCollider>();
        if (ijc != null)
        {
            ijc.OnCollid(this);
        }
    }

    /// <summary>
    /// The amount is scaled by the cash machine multiplier and truncated, so 3 at 1.5 gives 4.
    /// </summary>
    public void OnCollectGold(int i, bool isPerfect)
    {
		FMODUnity.RuntimeManager.PlayOneShot("event:/SD/Bot/SFX_Bot_Coin_PickUp_01");
        int finalG = (int)(i * CashMachine.Multiplicator);
        ChallengeManager.OnCoinCollected(finalG);
        RunInformation.ModifyGold(finalG,isPerfect);
    }

    /*** PowerUp & Propulsor ***/
    public void FocusCamera() {
        m_cameraRoot.SetTarget(transform,CameraTriggerType.Player, new Vector3(0,2,0),true);
    }

    /// <summary>
    /// Locks input, stops the bot and gives it 0.5 s of invulnerability while the camera focuses
    /// for the power-up.
    /// </summary>
    public void EnterPowerUP()
    {
        if (m_state == PlayerState.HyperJumpAthmosphere) {
            EnableWorldParalax();
        }
        m_lockInput = true;
        m_cameraRoot.SetTarget(transform,CameraTriggerType.Player,new Vector3(0,0,0));
        m_cameraRoot.SetCinematiqueMode(true);
        SetState(PlayerState.Flying);
        _rigidbody.velocity = Vector2.zero;

        FocusCamera();

        m_invulnerabiltyTimer = 0.5f;
        PlayerTrail.ChangeTrailStat(0);
    }

    /// <summary>
    /// Instantiates a copy of the power-up prefab and makes it active. Invulnerability is set to
    /// int.MaxValue, lasting until a later assignment such as AddPowerUp's 0.2 replaces it, and
    /// input stays locked until PUpTutoRoutine releases it.
    /// </summary>
    public void StartPowerEffect(BasePowerUP powerUp)
    {
        ResetReactorTarget (true);
        SetState(PlayerState.Flying);
        m_invulnerabiltyTimer = int.MaxValue;

        m_lockInput = true;
        m_cameraRoot.HyperJumpRoot.StartBonusJump();
        
        var newPowerup = Instantiate<BasePowerUP>(powerUp);
        PowerUpManager.instance.OnCollectPowerUp(powerUp.PowerType, this);

        m_powerup = newPowerup;
        m_powerup.transform.localPosition = transform.position;
        m_powerup.transform.rotation = transform.rotation;
        m_level.OnStartPowerUp(this,new Vector3(0,125,0));
        m_powerup.Initialise(this);
        if(powerUp.PowerType == PowerUpType.Magnetor) {
            ChallengeManager.OnMagnetorCollected();
        }
    }

    /// <summary>
    /// Requires m_powerup to be set by StartPowerEffect. The launch impulse depends on the type: 20
    /// for Propulsor, 30 for esquivator, the Invador's Speed for invador, 40 otherwise. Propulsor
    /// and Meteor get a camera offset of 10.
    /// </summary>
    public void AddPowerUp(GameObject PUPTutoCanvas) {
        
        _animator.SetBool(IsJumpingHash, true);
        m_lockInput = true;
        PlayerTrail.ChangeTrailStat(3);
        _rigidbody.drag = 0;
        m_cameraRoot.SetTarget(transform,CameraTriggerType.Player,new Vector3(0,8,0), true);
        TweenCameraSize tweener = TweenCameraSize.AddTween(m_cameraRoot.mainCamera.gameObject,m_cameraRoot.mainCamera.orthographicSize,17f,0.8f);
        tweener.UnscaledTime = true;
        
        UnityEngine.Object.Instantiate(PowerUpBurstFX,VisualRoot.position,Quaternion.identity);
        TimeManager.instance.SetTimeScaleDelayed(0.1f, 0.025f, 0.2f);

        m_miniReactorUI.gameObject.SetActive(false);

        transform.rotation = Quaternion.identity;
        VisualRoot.transform.rotation = Quaternion.identity;
        _rigidbody.velocity = Vector2.zero;

        _rigidbody.bodyType = RigidbodyType2D.Dynamic;
        if(m_hyperFlyEvt.isValid())
        {
            m_hyperFlyEvt.stop(FMOD.Studio.STOP_MODE.ALLOWFADEOUT);
        }

        if(m_powerup.PowerType == PowerUpType.Propulsor) {
            SetState(PlayerState.Flying);
            _rigidbody.AddForce(new Vector3(0,20,0), ForceMode2D.Impulse);
        } else if(m_powerup.PowerType == PowerUpType.esquivator) {
            SetState(PlayerState.Flying);
            _rigidbody.AddForce(new Vector3(0f,30f,0), ForceMode2D.Impulse);
            m_cameraRoot.SetTarget(transform,CameraTriggerType.Player, new Vector3(0,20,0));
            TweenCameraSize.AddTween(m_cameraRoot.mainCamera.gameObject,m_cameraRoot.mainCamera.orthographicSize,20,0.2f);
        } else if(m_powerup.PowerType == PowerUpType.invador) {
            SetState(PlayerState.Flying);
            _rigidbody.AddForce(new Vector3(0f, (m_powerup as Invador).Speed, 0), ForceMode2D.Impulse);
            m_cameraRoot.SetTarget(transform,CameraTriggerType.Player, new Vector3(0,20,0));
            m_cameraRoot.SetCinematiqueMode(false);
            TweenCameraSize.AddTween(m_cameraRoot.mainCamera.gameObject,m_cameraRoot.mainCamera.orthographicSize,20,0.2f);
        } else {
            _rigidbody.AddForce(new Vector3(0,40,0), ForceMode2D.Impulse);
        }

        if(m_powerup.PowerType == PowerUpType.Propulsor || m_powerup.PowerType == PowerUpType.Meteor) {
            m_cameraRoot.SetTarget(transform,CameraTriggerType.Player,new Vector3(0,10,0));
        }
        _rigidbody.drag = 0f;

		FMODUnity.RuntimeManager.PlayOneShot("event:/SD/UI/SFX_UI_PowerUpWindow_On_01");

        StartCoroutine(PUpTutoRoutine(PUPTutoCanvas));
        forceJumpBonus = m_powerup.JumpBonus;
        m_startJumpTimer = float.MaxValue;
        Bottle.Refill();
        Bottle.ConsumeOxygen = false;
        m_invulnerabiltyTimer = 0.2f;
        m_level.ConsumePowerup(m_powerup.PowerType);       
    }


    /// <summary>
    /// After 0.3 scaled seconds, shows the tutorial canvas, sets the power-up duration from the
    /// statistics and starts the chrono. Input is released before time is frozen, and the collider
    /// is re-enabled after a further 0.2 scaled seconds.
    /// </summary>
    IEnumerator PUpTutoRoutine(GameObject TutoCanvas)
    {
        yield return new WaitForSeconds(0.3f);
		FMODUnity.RuntimeManager.PlayOneShot("event:/SD/UI/SFX_UI_PowerUp_New_01");
        GameObject canvas = Instantiate(TutoCanvas);
        TutoPowerUpRoot uiScript = canvas.GetComponentInChildren<TutoPowerUpRoot>();
        uiScript.Initialise(m_powerup);
        m_powerup.SetDuration(Charac.GetPowerUpDuration(m_powerup));

        m_cameraRoot.PlayerUI.UpdateChrono(m_powerup.Duration);
        m_cameraRoot.PlayerUI.EnableChrono(true);

        m_lockInput = false;

        TimeManager.instance.SetTimeScale(0f, float.MaxValue);
        yield return new WaitForSeconds(0.2f);
        Collider.enabled = true;
        m_cameraRoot.SetCinematiqueMode(false);
    }

    public void OnRevive()
    {
        m_level.ReviveSetup();
        RemovePowerUp(false);
        m_cameraRoot.PlayerUI.EnableChrono(false);
    }

    /// <summary>
    /// Clears the power-up and its jump bonus, gives 0.35 s of invulnerability and keeps input
    /// locked until PowerUpRoutineClose finishes.
    /// </summary>
    public void RemovePowerUp(bool succes)
    {
        m_lockInput = true;
        m_cameraRoot.HyperJumpRoot.StopBonusJump();
        m_cameraRoot.PlayerUI.EnableChrono(false);
        m_invulnerabiltyTimer = 0.35f;
        ResetReactorTarget(true);
        m_miniReactorUI.gameObject.SetActive(false);

        Bottle.Refill();
        Bottle.ConsumeOxygen = false;
        m_cameraRoot.HyperJumpRoot.StopBonusJump();
        forceJumpBonus = 0;
        m_powerup = null;
        transform.rotation = Quaternion.identity;
        m_cameraRoot.SetTarget(transform,CameraTriggerType.Player, new Vector3(0,5,0));

        Instantiate(PowerUpBurstFX, VisualRoot.position, Quaternion.identity);
        StartCoroutine(PowerUpRoutineClose(succes));

    }
    /// <summary>
    /// Freezes time for 0.25 real seconds, then flies on. Success spawns ten coins around the bot
    /// and relaunches it with 40 in a half second of slow motion; failure relaunches with 20. Both
    /// paths restore normal time, stop oxygen use and unlock input.
    /// </summary>
    IEnumerator PowerUpRoutineClose(bool succes)
    {
        TimeManager.instance.SetTimeScale(0f, float.MaxValue);
        yield return new WaitForSecondsRealtime(0.25f);
        SetFlyingState();
        if(succes == true) {
            for(int i = 0; i < 10; i++)
            {
                Vector3 coinOffset = new Vector3(Random.value - 0.5f, Random.value - 0.5f, 0);
                Vector3 coinDirection = (coinOffset).normalized;
                GivePieces(transform.position + coinDirection,false);
            }
            yield return new WaitForSecondsRealtime(0.25f);
            m_level.OnStartPowerUp(this,new Vector3(0,35, 0));
            transform.rotation = Quaternion.identity;
            VisualRoot.transform.rotation = Quaternion.identity;
            _rigidbody.velocity = Vector2.zero;
            transform.rotation = Quaternion.Euler(0,1,0);
            m_cameraRoot.SetTarget(transform,CameraTriggerType.Player,new Vector3(0,5,0));
            Addforce(40);
            _rigidbody.drag = 0;
            TimeManager.instance.SetTimeScale(0.1f,  float.MaxValue);
            yield return new WaitForSecondsRealtime(0.5f);
            TimeManager.instance.SetTimeScale(1f,  float.MaxValue);
        }
        else {
            m_level.OnStartPowerUp(this,new Vector3(0,15, 0));
            Addforce(20);
            _rigidbody.drag = 0;
        }
        m_startJumpTimer = float.MaxValue;
        TimeManager.instance.SetTimeScale(1f,  float.MaxValue);
        Bottle.ConsumeOxygen = false;
        m_lockInput = false;
    }

    /// <summary>
    /// The bottle is told of the jump before the state changes to Flying.
    /// </summary>
    void SetFlyingState() {
        Bottle.OnJump();
        SetState(PlayerState.Flying);
    }

    /// <summary>
    /// Returns None when no power-up is active.
    /// </summary>
    public PowerUpType GetPowerType() {
        if(m_powerup == null) return PowerUpType.None;
        return m_powerup.PowerType;
    }

    public PowerUpType GetPowerTypeToSpawn() {
        return m_level.GetNextPowerUp();

    }

    /// <summary>
    /// While turning, the camera centres on the planet rather than the bot; m_planet must be set in
    /// that state.
    /// </summary>
    public Vector3 GetCameraCenter() {
        if(m_state == PlayerState.Turning)
        {
            return m_planet.transform.position;
        }
        return transform.position;
    }

    /// <summary>
    /// Closes the live marker and forgets it, so a second call does nothing.
    /// </summary>
    void ResetReactorTarget(bool immediate) {
        if(m_currentReactorTarget != null) {
            m_currentReactorTarget.Close(immediate);
            m_currentReactorTarget = null;
        }
    }

    /// <summary>
    /// Boss launch: the camera widens to 50 over 2 s, the state becomes MegaMeteor and fuel may be
    /// consumed.
    /// </summary>
    public void EnterMegaMeteor(MegaMeteor meteor)
    {
        TweenCameraSize.AddTween(m_cameraRoot.mainCamera.gameObject, m_cameraRoot.mainCamera.orthographicSize, 50, 2);
        m_cameraRoot.HyperJumpRoot.StartBossJump();
        m_cameraRoot.HyperJumpRoot.ApplyShaderFactor(1, 1);
        VisualShadow.SetActive(false);
        _animator.SetBool(OnHyperJump, true);

        SetState(PlayerState.MegaMeteor);
        _rigidbody.bodyType = RigidbodyType2D.Dynamic;
        _rigidbody.velocity = Vector2.zero;
        _rigidbody.drag = 0;
        _rigidbody.AddForce(transform.up * force_hyperjump, ForceMode2D.Impulse);

        if(Tanker.Consume(this))
        {
            OnConsumeItem(ItemConsumeType.BONUS_FUEL);
        }

        PlayerTrail.ChangeTrailStat(3);
    }

    /// <summary>
    /// Failure ends with an explosive death. Success starts the credits sequence, leaving
    /// MEGA_METOR_FINISHED as the recorded reason.
    /// </summary>
    public void EndMegaMeteor(bool success)
    {
        TimeManager.instance.SetDefaultTimeScale(0.1f);
        TimeManager.instance.SetTimeScaleDelayed(1,1, float.MaxValue);
        m_cameraRoot.HyperJumpRoot.ApplyShaderFactor(0, 1);

        RunInformation.DeathrReason = "MEGA_METOR_DEATH";
        TweenAlpha.AddTween(m_cameraRoot.PlayerUI.gameObject, 1, 0, 0.2f).UnscaledTime = true;

        if (!success)
        {
            Kill("Death_Explode");
        }
        else
        {
            SocialManager.Instance.ReportAchievement("ACHIEVEMENT_ID_PLACEHOLDER", 100);
            RunInformation.DeathrReason = "MEGA_METOR_FINISHED";
            AudioControler.instance.PlayMusic("event:/MUSIC/MUS_Credits_01");
            m_cameraRoot.PlayerUI.MeterRoot.FinishedGame();
            m_cameraRoot.SetTarget(transform, CameraTriggerType.Fix);
            StartCoroutine(EndMegaMeteorRoutine());
        }
    }

    public void OnEndCredit()
    {
        m_cameraRoot.SetTarget(transform, CameraTriggerType.Fix);
        StartCoroutine(EndCreditRoutine());
    }

    /// <summary>
    /// Lifts the bot at 15 units per second, then after 1.5 s ends the run with an empty trigger
    /// and continuing forbidden.
    /// </summary>
    IEnumerator EndCreditRoutine()
    {
        _rigidbody.velocity = new Vector2(0, 15);
        yield return new WaitForSeconds(1.5f);
        RunInformation.CanContinue = false;
        Kill(string.Empty);
    }

    /// <summary>
    /// Loads the end world, then after half a second rises at 10 and slows to 3 after a further 2.5
    /// s.
    /// </summary>
    IEnumerator EndMegaMeteorRoutine()
    {
        m_level.LoadEndWorld();

        yield return new WaitForSeconds(0.5f);
        m_cameraRoot.HyperJumpRoot.StopBossJump();
        TweenCameraSize.AddTween(m_cameraRoot.mainCamera.gameObject, m_cameraRoot.mainCamera.orthographicSize, 15, 2);
        m_cameraRoot.SetTarget(transform, CameraTriggerType.Player);
        m_level.SetCreditPattern();
        _rigidbody.velocity = new Vector2(0, 10);
        yield return new WaitForSeconds(2.5f);
        _rigidbody.velocity = new Vector2(0, 3);
    }

    /// <summary>
    /// Unless the bot is heading almost straight up, its velocity is reset to 15 upward. A path 30°
    /// off vertical has y = cos 30° ≈ 0.87, below the 0.9 threshold, and a zero velocity also
    /// normalises to y = 0.
    /// </summary>
    public void NearMegaMeteor(MegaMeteor meteor, Vector3 offset)
    {
        m_cameraRoot.SetTarget(transform, CameraTriggerType.Target, offset, true);

        var dir = _rigidbody.velocity.normalized;
        if (dir.y < 0.9f)
        {
            _rigidbody.velocity = new Vector2(0, 15);
        }

    }

    public void CollideMegaMeteor() {
        _rigidbody.velocity = Vector2.zero;
    }

    /// <summary>
    /// Also removes an active power-up, with false passed as its first argument.
    /// </summary>
    public void StopAllSounds()
    {
        m_hyperFlyEvt.stop(FMOD.Studio.STOP_MODE.ALLOWFADEOUT);
        if (m_powerup != null)
            m_powerup.RemovePowerUp(false);
    }

}
