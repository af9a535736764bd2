/*
 * Indexes pattern prefabs by power-up or bonus type and by difficulty, then hands them out at
 * random without repeats. In play mode, Awake builds two parallel maps per key: a full list for
 * each difficulty from 0 to 100 and an eligible copy that picks are removed from. Once a copy is
 * empty it is refilled, so every pattern at a level is returned once before any repeats. A missing
 * difficulty falls back to the nearest lower one. GetSpecificPattern draws with a caller-supplied
 * System.Random; GetRandomPattern uses Unity's global random.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[ExecuteInEditMode]
public class PatternManager : MonoBehaviour
{
    // Pattern List
    [Header("Patterns")]
    public bool RebuildPatternList;
    public string PatternFolder;
    public List<PatternInfo> Patterns;

    // Pattern Special
    [Header("Patterns Special")]
    public PatternInfo ShipPattern;
    public PatternInfo PowerUpPattern;
    public PatternInfo MeteorPattern;
    public PatternInfo CreditPattern;

    [Header("Gamebricks")]
    // Planet List
    public List<Planet> PlanetList;
    public List<BaseEnemy> EnemyList;
    public List<GameObject> CollectibleList;
    public Ship Ship;

    /// <summary>
    /// Full lists per power-up type and difficulty; only patterns with no bonus are included.
    /// </summary>
    private Dictionary<PowerUpType, Dictionary<int, List<PatternInfo>>> m_allPatternDictionnary;
    /// <summary>
    /// Working copies of the lists above; picked patterns are removed from these until they are
    /// empty and refilled.
    /// </summary>
    private Dictionary<PowerUpType, Dictionary<int, List<PatternInfo>>> m_EligiblePatternDictionnary;
    /// <summary>
    /// Full lists per bonus type (NONE excluded) and difficulty, whatever their power-up type.
    /// </summary>
    private Dictionary<BonusType, Dictionary<int, List<PatternInfo>>> m_conditionnalPatternDictionnary;
    private Dictionary<BonusType, Dictionary<int, List<PatternInfo>>> m_eligibleConditionnalPatternDictionnary;

    public void Awake()
    {
        // In edit mode the maps are never built, so the getters can only be used while playing.
        if (Application.isPlaying)
        {
            m_allPatternDictionnary = new Dictionary<PowerUpType, Dictionary<int, List<PatternInfo>>>();
            m_EligiblePatternDictionnary = new Dictionary<PowerUpType, Dictionary<int, List<PatternInfo>>>();

            // Every PowerUpType gets an entry even with no patterns, so the lookups below find the
            // key; difficulties with no pattern get no entry.
            foreach (PowerUpType type in System.Enum.GetValues(typeof(PowerUpType)))
            {
                int difficulty = 0;

                var dico = new Dictionary<int, List<PatternInfo>>();
                var eligibleDico = new Dictionary<int, List<PatternInfo>>();

                // Only difficulties 0 to 100 are scanned; patterns outside that range are never
                // indexed.
                while (difficulty <= 100)
                {
                    List<PatternInfo> _list = Patterns.Where(p => p.Difficulty == difficulty && p.PowerType == type && p.Bonus == BonusType.NONE).ToList();

                    if (_list.Count > 0)
                    {
                        dico.Add(difficulty, _list);
                        // ConvertAll with the identity PointFToPoint builds a separate list
                        // holding the same references, so removing from the eligible copy leaves
                        // the full list intact.
                        eligibleDico.Add(difficulty, _list.ConvertAll(PointFToPoint));
                    }

                    difficulty++;
                }

                m_allPatternDictionnary.Add(type, dico);
                m_EligiblePatternDictionnary.Add(type, eligibleDico);
            }

            // BonusType JumpConditionnal
            m_conditionnalPatternDictionnary = new Dictionary<BonusType, Dictionary<int, List<PatternInfo>>>();
            m_eligibleConditionnalPatternDictionnary = new Dictionary<BonusType, Dictionary<int, List<PatternInfo>>>();
            foreach (BonusType type in System.Enum.GetValues(typeof(BonusType)))
            {
                // NONE is skipped here; the bonus getters send NONE to the power-up lookup
                // instead.
                if (type != BonusType.NONE)
                {
                    int difficulty = 0;

                    var dico = new Dictionary<int, List<PatternInfo>>();
                    var eligibleDico = new Dictionary<int, List<PatternInfo>>();

                    while (difficulty <= 100)
                    {
                        List<PatternInfo> _list = Patterns.Where(p => (p.Difficulty == difficulty) && (p.Bonus == type)).ToList();

                        if (_list.Count > 0)
                        {
                            dico.Add(difficulty, _list);
                            eligibleDico.Add(difficulty, _list.ConvertAll(PointFToPoint));
                        }

                        difficulty++;
                    }

                    m_conditionnalPatternDictionnary.Add(type, dico);
                    m_eligibleConditionnalPatternDictionnary.Add(type, eligibleDico);
                }
            }
        }
    }

    /// <summary>
    /// Picks a pattern with no power-up and no bonus using the supplied generator; logs an error
    /// and returns null when no level exists at or below the difficulty.
    /// </summary>
    public PatternInfo GetSpecificPattern(int difficulty, System.Random random)
    {
        // Decrement if difficulty doesnt exist. (ie if we jump a diff)
        while (!m_allPatternDictionnary[PowerUpType.None].ContainsKey(difficulty) && difficulty > 0)
        {
            // E.g. with patterns only at 3 and 5, a request for 7 resolves to 5; a request for 2
            // reaches 0 and fails the check below.
            difficulty--;
        }

        Dictionary<int, List<PatternInfo>> candidateList = m_allPatternDictionnary[PowerUpType.None];

        if (candidateList.ContainsKey(difficulty) == false)
        {
            Debug.LogError("No pattern for this diffculty = " + difficulty);
            return null;
        }

        // Refills the exhausted working list so a fresh round of draws begins.
        if (m_EligiblePatternDictionnary[PowerUpType.None][difficulty].Count == 0)
            m_EligiblePatternDictionnary[PowerUpType.None][difficulty] = new List<PatternInfo>(m_allPatternDictionnary[PowerUpType.None][difficulty]).ConvertAll(PointFToPoint);

        List<PatternInfo> list = m_EligiblePatternDictionnary[PowerUpType.None][difficulty];

        // Next(n) gives 0 to n-1; with a seeded generator the order of picks can be repeated.
        int index = random.Next(list.Count);

        PatternInfo pfToPick = list[index];

        // Removing the pick keeps it out until the whole level has been drawn, e.g. three patterns
        // come back once each in random order and the fourth call refills the list.
        m_EligiblePatternDictionnary[PowerUpType.None][difficulty].RemoveAt(index);

        return pfToPick;
    }

    public PatternInfo GetSpecificPattern(int difficulty, System.Random random, BonusType bonus)
    {
        // Patterns without a bonus are stored in the power-up map under PowerUpType.None.
        if (bonus == BonusType.NONE)
        {
            return GetSpecificPattern(difficulty, random);
        }


        // Keeps the requested difficulty for the log message.
        int _dif = difficulty;
        // Decrement if difficulty doesnt exist. (ie if we jump a diff)
        while (!m_conditionnalPatternDictionnary[bonus].ContainsKey(difficulty) && difficulty > 0)
        {
            difficulty--;
        }

        if (!m_conditionnalPatternDictionnary[bonus].ContainsKey(difficulty))
        {
            Debug.Log("NO Pattern for: " + _dif + " : " + bonus);
            return null;
        }

        if (m_eligibleConditionnalPatternDictionnary[bonus][difficulty].Count == 0)
            m_eligibleConditionnalPatternDictionnary[bonus][difficulty] = new List<PatternInfo>(m_conditionnalPatternDictionnary[bonus][difficulty]).ConvertAll(PointFToPoint);

        List<PatternInfo> list = m_eligibleConditionnalPatternDictionnary[bonus][difficulty];

        int index = random.Next(list.Count);

        PatternInfo pfToPick = list[index];

        m_eligibleConditionnalPatternDictionnary[bonus][difficulty].RemoveAt(index);

        return pfToPick;
    }

    public PatternInfo GetRandomPattern(int difficulty)
    {
        return GetRandomPattern(difficulty, PowerUpType.None);
    }

    /// <summary>
    /// Same draw-without-repeat scheme for a power-up type, using Unity's random; logs and returns
    /// null when nothing exists at or below the difficulty.
    /// </summary>
    public PatternInfo GetRandomPattern(int difficulty, PowerUpType power)
    {
		int _dif = difficulty;
        // Decrement if difficulty doesnt exist. (ie if we jump a diff)
        while (!m_allPatternDictionnary[power].ContainsKey(difficulty) && difficulty > 0)
        {
            difficulty--;
        }

        if (!m_allPatternDictionnary[power].ContainsKey(difficulty))
        {
            Debug.Log("NO Pattern for: " + _dif + " : " + power);
            return null;
        }

        if (m_EligiblePatternDictionnary[power][difficulty].Count == 0)
            m_EligiblePatternDictionnary[power][difficulty] = new List<PatternInfo>(m_allPatternDictionnary[power][difficulty]).ConvertAll(PointFToPoint);

        List<PatternInfo> list = m_EligiblePatternDictionnary[power][difficulty];

        // The int overload of Random.Range excludes the upper bound, so indices run from 0 to
        // Count-1.
        int index = Random.Range(0, list.Count);

        PatternInfo pfToPick = list[index];

        m_EligiblePatternDictionnary[power][difficulty].RemoveAt(index);

        return pfToPick;
    }

    /// <summary>
    /// Identity converter passed to ConvertAll to copy lists.
    /// </summary>
    public static PatternInfo PointFToPoint(PatternInfo pf)
    {
        return pf;
    }


    /// <summary>
    /// Bonus-type draw with Unity's random; NONE is redirected to the power-up map.
    /// </summary>
    public PatternInfo GetRandomPattern(int difficulty, BonusType bonus)
    {
        if (bonus == BonusType.NONE)
        {
            return GetRandomPattern(difficulty, PowerUpType.None);
        }


        int _dif = difficulty;
        // Decrement if difficulty doesnt exist. (ie if we jump a diff)
        while (!m_conditionnalPatternDictionnary[bonus].ContainsKey(difficulty) && difficulty > 0)
        {
            difficulty--;
        }

        if (!m_conditionnalPatternDictionnary[bonus].ContainsKey(difficulty))
        {
            Debug.Log("NO Pattern for: " + _dif + " : " + bonus);
            return null;
        }

        if (m_eligibleConditionnalPatternDictionnary[bonus][difficulty].Count == 0)
            m_eligibleConditionnalPatternDictionnary[bonus][difficulty] = new List<PatternInfo>(m_conditionnalPatternDictionnary[bonus][difficulty]).ConvertAll(PointFToPoint);

        List<PatternInfo> list = m_eligibleConditionnalPatternDictionnary[bonus][difficulty];

        int index = Random.Range(0, list.Count);

        PatternInfo pfToPick = list[index];

        m_eligibleConditionnalPatternDictionnary[bonus][difficulty].RemoveAt(index);

        return pfToPick;
    }

    public void Update()
    {

    }
}
