/*
 * One level backdrop (prefabs World/WorldNN), instantiated where its wave begins. Its hub items
 * (bot counter, daily portal, progression board) are set up by the level and the daily canvas.
 * EnableWorld shows the ambience and the global background; a world reached by hyper jump shows
 * itself once the player climbs to its altitude. ActivateParalax switches its parallax layers,
 * anchored to the world's own position: the layers are laid out for a camera standing there.
 * While the player hyper jumps towards it, its stars stream down the view, until the player
 * lands in it (EnteredAthmospher). Each spawned pattern gets a decor item and selects the
 * ambience effects of its difficulty. A world loaded as PatternWorld stays a prefab: only its
 * planet texture set is read.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class World : MonoBehaviour
{
    [Header("Hub")]
    public Text BotCounter;
    public DailyChallengeActiveButton DailyButton;
    public ProgressionVisualRoot ProgressionRoot;

    [Header("Background")]
    public GameObject Ambiant;
    public GameObject GlobalBG;
    public bool AutoEnableParalax;

    [Header("Planets")]
    public List<Sprite> PlanetTextures = new List<Sprite>();

    [Header("Paralax")]
    public List<ParalaxRoot> ParalaxLayers = new List<ParalaxRoot>();

    [Header("Ambiance")]
    public AmbianceFXs AmbianceFXs;
    public List<RandomDecorControl> DecorPrefabs = new List<RandomDecorControl>();
    public float DecorParalaxMin;
    public float DecorParalaxMax;

    [Header("HyperJump")]
    public List<Star> Stars = new List<Star>();

    [HideInInspector]
    public bool EnteredAthmospher;

    public System.Action OpenSkinAction;

    private bool m_starsRunning;

    public void Update()
    {
        if (m_starsRunning && EnteredAthmospher)
        {
            m_starsRunning = false;
            foreach (var star in Stars)
            {
                star.Running = false;
                star.ResetPosition();
            }
        }
    }

    public void EnableWorld()
    {
        Ambiant.SetActive(true);
        GlobalBG.SetActive(true);

        if (AutoEnableParalax)
            ActivateParalax(true);
    }

    public void ActivateParalax(bool on)
    {
        foreach (var paralax in ParalaxLayers)
        {
            paralax.enabled = on;
            if (on)
                paralax.SetCameraPosition(transform.position);
        }
    }

    public void SpawnPattern(PatternInfo pattern)
    {
        if (AmbianceFXs != null)
            AmbianceFXs.SetFXsGroups(pattern.Difficulty);

        if (DecorPrefabs.Count == 0)
            return;

        Vector3 patternPosition = pattern.transform.position;
        float patternYSize = pattern.EndTarget.position.y - patternPosition.y;

        RandomDecorControl prefab = DecorPrefabs[Random.Range(0, DecorPrefabs.Count)];
        RandomDecorControl decor = Instantiate(prefab, transform);
        decor.transform.position = patternPosition;
        decor.SetLayer(DecorParalaxMin, DecorParalaxMax, patternPosition, patternYSize);
    }

    public void UpdateHyperJump(Player player)
    {
        if (!m_starsRunning && !EnteredAthmospher)
            StartStars();

        if (!GlobalBG.activeSelf && player.transform.position.y >= transform.position.y)
            EnableWorld();
    }

    public Sprite GetTextureId(int textureId)
    {
        return PlanetTextures[textureId];
    }

    public void OnDailyClic()
    {
        DailyButton.OnClic();
    }

    /// <summary>
    /// For the hub element that opens the skins (LevelControler sets the action).
    /// </summary>
    public void OnSkinClic()
    {
        if (OpenSkinAction != null)
            OpenSkinAction();
    }

    /// <summary>
    /// Spreads the stars over the current view and sets them streaming.
    /// </summary>
    private void StartStars()
    {
        m_starsRunning = true;

        Camera camera = Camera.main;
        Vector3 center = camera.transform.position;
        float halfHeight = camera.orthographicSize;
        float halfWidth = halfHeight * camera.aspect;

        foreach (var star in Stars)
        {
            star.transform.position = new Vector3(center.x + Random.Range(-halfWidth, halfWidth),
                                                  center.y + Random.Range(-halfHeight, halfHeight),
                                                  star.transform.position.z);
            star.Initialise(star.transform.localPosition);
            star.Running = true;
        }
    }
}
