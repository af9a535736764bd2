/*
 * The camera rig and UI hub of a level, on the object tagged CameraRoot in the LevelComponent
 * scene. The rig's own position is the camera position (ParalaxRoot reads it), and it follows the
 * target that SetTarget gives it:
 * - Player: the player's camera centre (the planet it orbits while turning) plus the offset,
 * - Target: a transform's position plus the offset, re-read every frame,
 * - Fix: stays where it is.
 * Tracking itself has no delay; a change of target or offset is eased out over time, and
 * DistanceToTarget is the way left to the target. Each second leaves m_remainingAfterOneSecond of
 * the way, at no more than m_maxSpeed units a second (so a long way, such as the intro's pull-back,
 * is travelled), and below 0.01 the rest is dropped, so the camera always arrives. An immediate
 * call applies even when it repeats the current target; SetPosition snaps.
 * In cinematic mode the easing runs on unscaled time, so the camera keeps framing while a death
 * or a power-up slows or freezes the game.
 * Initialise hands the player and the level state to the canvases of the rig, OnGameStart,
 * OnJumpCancel and OnJumpConfirm pass the launch on to them, and ChangeType swaps them between
 * endless and daily mode. The rig is where the game mode is chosen, so it keeps
 * LocalSaveData.GameMode up to date.
 */
using UnityEngine;

public class CameraRoot : MonoBehaviour
{
    [Header("Cameras")]
    public Camera mainCamera;
    public Camera uiCamera;

    [Header("UI")]
    public PlayerUIRoot PlayerUI;
    public SplashCanvas SplashCanvas;
    public ShopRoot ShopRoot;
    public SkinPanel Skins;
    public GameOverView GameOverCanvas;
    public PauseUICanvas PauseUI;
    public OptionUICanvas OptionUI;
    public DailyChallengePanel DailyChallengePanel;
    public PadStartUI PadStartUI;
    public HyperjumpRoot HyperJumpRoot;
    public DialogueRoot Dialogue;

    [Header("Follow")]
    [SerializeField] private float m_remainingAfterOneSecond = 0.02f;
    [SerializeField] private float m_maxSpeed = 40f;

    [HideInInspector]
    public World CurrentWorld;
    /// <summary>
    /// World prefab (not an instance) whose planet textures the spawned patterns use.
    /// </summary>
    [HideInInspector]
    public World PatternWorld;
    [HideInInspector]
    public float DistanceToTarget;

    private Transform m_target;
    private Player m_targetPlayer;
    private CameraTriggerType m_type = CameraTriggerType.Fix;
    private Vector3 m_offset;
    private Vector3 m_goal;
    private Vector3 m_lag;

    private bool m_cinematique;
    private bool m_gameStarted;
    private LevelState m_state;

    // Whether the level initialised last was the daily challenge's own scene, whose mode ends with it.
    private static bool s_dailyScene;

    public void Awake()
    {
        m_goal = transform.position;
    }

    public void Initialise(Player player, LevelState state)
    {
        m_state = state;
        m_gameStarted = false;

        // Leaving (or reloading) the daily scene does not re-enter the daily mode through the portal.
        if (s_dailyScene)
            LocalSaveData.instance.GameMode = LevelState.Endless;
        s_dailyScene = state == LevelState.DailyChallenge;

        PlayerUI.Initialise(player, state);
        ShopRoot.Initialise(player);
        Skins.Initialise(player);
        PauseUI.Initialise(player);
        OptionUI.Initialise(player);
        DailyChallengePanel.Initialise(player);
        PadStartUI.Initialise(player);

        if (state == LevelState.DailyChallenge)
            DailyChallengePanel.Activated(true);

        // Last, because its daily button re-enters the daily challenge when the saved game mode
        // asks for it, which comes back through ChangeType.
        SplashCanvas.Initialise(player, state);

        // Written after the canvases, which still read the mode of the previous level.
        LocalSaveData.instance.GameMode = m_state;
    }

    public void ChangeType(LevelState state)
    {
        m_state = state;
        LocalSaveData.instance.GameMode = state;

        bool daily = state == LevelState.DailyChallenge;
        PlayerUI.OnSwapMode(state);
        SplashCanvas.Activated(!daily);
        DailyChallengePanel.Activated(daily);
    }

    public void SetWorld(World world)
    {
        // The previous backdrop goes, so that only one world follows the camera.
        if (CurrentWorld != null && CurrentWorld != world)
            Destroy(CurrentWorld.gameObject);

        CurrentWorld = world;
    }

    public bool IsGameStarted()
    {
        return m_gameStarted;
    }

    public void OnGameStart()
    {
        m_gameStarted = true;

        SplashCanvas.OnGameStart();
        PlayerUI.OnGameStart();
        PauseUI.OnGameStart();
        OptionUI.OnGameStart();
        DailyChallengePanel.OnGameStart();
    }

    public void OnJumpCancel()
    {
        m_gameStarted = false;

        SplashCanvas.OnJumpCancel();
        PlayerUI.OnJumpCancel();
        PauseUI.OnJumpCancel();
        OptionUI.OnJumpCancel();
        DailyChallengePanel.OnJumpCancel();
    }

    public void OnJumpConfirm()
    {
        SplashCanvas.OnJumpConfirm();
        PlayerUI.OnJumpConfirm();
        OptionUI.OnJumpConfirm();
        DailyChallengePanel.OnJumpConfirm();
    }

    public void SetCinematiqueMode(bool on)
    {
        m_cinematique = on;
    }

    /// <summary>
    /// Calls that repeat the current target, type and offset change nothing, so a caller may
    /// re-apply its target every frame without holding the camera back.
    /// </summary>
    public void SetTarget(Transform target, CameraTriggerType type = CameraTriggerType.Target, Vector3 offset = default(Vector3), bool immediate = false)
    {
        if (!immediate && target == m_target && type == m_type && offset == m_offset)
            return;

        m_target = target;
        m_type = type;
        m_offset = offset;
        m_targetPlayer = target != null ? target.GetComponent<Player>() : null;

        if (type == CameraTriggerType.Fix)
        {
            m_lag = Vector3.zero;
            DistanceToTarget = 0;
            return;
        }

        if (target != null)
            m_goal = GetFollowPoint();

        m_lag = transform.position - m_goal;
        DistanceToTarget = m_lag.magnitude;
    }

    public void SetPosition(Vector3 position)
    {
        position.z = transform.position.z;
        transform.position = position;

        if (m_type != CameraTriggerType.Fix)
        {
            m_lag = position - m_goal;
            m_lag.z = 0;
            DistanceToTarget = m_lag.magnitude;
        }
    }

    private void LateUpdate()
    {
        if (m_type == CameraTriggerType.Fix)
            return;

        // A target that has been destroyed leaves the camera on its last point.
        if (m_target != null)
            m_goal = GetFollowPoint();

        float deltaTime = m_cinematique ? Time.unscaledDeltaTime : Time.deltaTime;
        float step = m_lag.magnitude * (1 - Mathf.Pow(m_remainingAfterOneSecond, deltaTime));
        m_lag -= m_lag.normalized * Mathf.Min(step, m_maxSpeed * deltaTime);
        if (m_lag.magnitude < 0.01f)
            m_lag = Vector3.zero;

        transform.position = m_goal + m_lag;
        DistanceToTarget = m_lag.magnitude;
    }

    private Vector3 GetFollowPoint()
    {
        Vector3 point = m_type == CameraTriggerType.Player && m_targetPlayer != null
                            ? m_targetPlayer.GetCameraCenter()
                            : m_target.position;
        point += m_offset;
        point.z = transform.position.z;
        return point;
    }
}
