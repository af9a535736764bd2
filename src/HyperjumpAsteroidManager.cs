/*
 * Builds and runs the asteroid belts of a hyperjump. A pool of asteroid objects is created once.
 * SpawnAsteroids then produces per-belt layouts of codes (0 destroyed, 1 normal, 2 gold), loaded
 * from the saved string for the current wave or generated fresh, and EnableAsteroidRoutine places
 * pooled asteroids belt by belt. Save writes the layout back so broken asteroids stay broken, and
 * OnHyperjumpFinished frees every asteroid and clears the belts so the next spawn rebuilds.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public class HyperJumpAsteroidManager : MonoBehaviour
{
    public GameObject AsteroidPrefab;
    public int AsteroidBySquare = 10;

    private List<HyperJumpAsteroidSquare> Squares = new List<HyperJumpAsteroidSquare>();
    private List<GameObject> _pooledAsteroids = new List<GameObject>();
    private int m_beltCount = 10;
    private bool m_needRebuild = true;

    private const string PrefKeyBase = "HyperJumpAsteroids";

    [HideInInspector]
    public int CurrentWave = 0;
    [Header("BG")]
    public GameObject BG;
    [HideInInspector]
    public LevelState State = LevelState.NONE;
    public string PrefKey
    {
        get
        {
            // Each wave keeps its own layout, for example wave 3 uses HyperJumpAsteroids3.
            return PrefKeyBase + CurrentWave.ToString();
        }
    }

    private List<List<int>> AsteroidCountBySquare;

    [HideInInspector]
    public float FuelPerAsteroid;

    void Start()
    {
        CreateAsteroids();
        gameObject.SetActive(false);
    }

    bool m_asteroidCreated;
    public void CreateAsteroids()
    {
        if (!m_asteroidCreated)
        {
            m_asteroidCreated = true;
            // Uses m_beltCount as it stands at the first call; with 10 belts of 10 asteroids that
            // is 100 objects.
            int asteroidCount = (int)(GetSquareCount() * AsteroidBySquare);
            CreateAsteroidCount(asteroidCount);
        }
    }

    private void CreateAsteroidCount(int asteroidsCount)
    {
        for (int i=0; i<asteroidsCount; i++)
        {
            GameObject asteroid = GameObject.Instantiate(AsteroidPrefab, transform);
            asteroid.SetActive(false);
            _pooledAsteroids.Add(asteroid);
        }
    }

    public void OnHyperjumpFinished()
    {
        m_needRebuild = true;
        for(int i=0;i<_pooledAsteroids.Count;i++)
        {
            _pooledAsteroids[i].SetActive(false);
        }

        Squares.Clear();
    }

    public GameObject GetPooledAsteroid()
    {
        if (!m_asteroidCreated)
        {
            CreateAsteroids();
        }

        // An object is free when inactive in the hierarchy; if none is free the pool grows by ten
        // and the first new one is returned.
        for (int i=0; i<_pooledAsteroids.Count; i++)
        {
            if (!_pooledAsteroids[i].activeInHierarchy)
            {
                return _pooledAsteroids[i];
            }
        }
        CreateAsteroidCount(10);
        return _pooledAsteroids[_pooledAsteroids.Count - 10];
    }

    public IEnumerator SpawnAsteroids(int world, float fuelRemovedPerAsteroid, int beltCount, int goldCount)
    {
        // Further calls do nothing until OnHyperjumpFinished sets m_needRebuild again.
        if (!m_needRebuild)
        {
            yield break;
        }

        m_needRebuild = false;
        m_beltCount = beltCount;
        CurrentWave = world;
        FuelPerAsteroid = fuelRemovedPerAsteroid;

        AsteroidCountBySquare = new List<List<int>>();

        if (ObscuredPrefs.HasKey(PrefKey))
        {
            List<string> squareSaved = ObscuredPrefs.GetString(PrefKey).Split(';').ToList();
            // A saved layout with fewer belts than requested, or a belt shorter than
            // AsteroidBySquare, is discarded and the spawn restarts on the fresh path;
            // m_needRebuild is set first because the restarted call checks it. Longer saved
            // layouts are loaded whole.
            if(squareSaved.Count < beltCount)
            {
                m_needRebuild = true;
                ObscuredPrefs.DeleteKey(PrefKey);
                yield return SpawnAsteroids(world, fuelRemovedPerAsteroid, beltCount, goldCount);
                yield break;
            }
            foreach (string square in squareSaved)
            {
                List<string> asteroidSaved = square.Split(',').ToList();
                if (asteroidSaved.Count < AsteroidBySquare)
                {
                    m_needRebuild = true;
                    ObscuredPrefs.DeleteKey(PrefKey);
                    yield return SpawnAsteroids(world, fuelRemovedPerAsteroid, beltCount, goldCount);
                    yield break;
                }

                // int.Parse throws on any entry that is not an integer.
                List<int> asteroids = asteroidSaved.ConvertAll(x => int.Parse(x));
                AsteroidCountBySquare.Add(asteroids);
            }
        }
        else
        {
            // asteroid type before gold, 1 == normal, 2 == gold
            List<int> normalsIndex = new List<int>();
            for (int i = 0; i < AsteroidBySquare; i++)
            {
                normalsIndex.Add(i);
            }
            // Each removal turns one slot gold, so goldCount must not exceed AsteroidBySquare, and
            // the same slots are gold in every belt: ten slots with 3 and 7 removed give
            // 1,1,1,2,1,1,1,2,1,1.
            for (int i = 0; i < goldCount; i++)
            {
                normalsIndex.RemoveAt((int)(Random.value * normalsIndex.Count));
            }

            // end gold
            for (int j = 0; j < (int)GetSquareCount(); j++)
            {
                List<int> asteroids = new List<int>();

                // Spawn asteroids
                for (int i = 0; i < AsteroidBySquare; i++)
                {
                    asteroids.Add(normalsIndex.Contains(i) ? 1 : 2);
                }
                AsteroidCountBySquare.Add(asteroids);
            }
        }
        yield return EnableAsteroidRoutine();
    }

    private IEnumerator EnableAsteroidRoutine()
    {
        for (int i = 0; i < AsteroidCountBySquare.Count; i++)
        {
            HyperJumpAsteroidSquare square = new HyperJumpAsteroidSquare(i, this);
            Squares.Add(square);

            // Even belts move right and odd belts left at 2.5 to 12.5 units per second: for i = 0
            // and a random 0.5, -(5 + 10) * (0 - 0.5) = 7.5.
            square.XSpeed = -(5.0f + Random.value * 20.0f) * ((i % 2) - 0.5f);
            // The shift spans plus or minus (3 + wave) * 10 units, up to 50 either way on wave 2.
            square.XOffset = (Random.value - 0.5f) * (3 + CurrentWave) * 20;

            List<int> asteroids = AsteroidCountBySquare[i];
            // Until the belt is Ready its asteroids neither move nor wrap, so a half-built belt
            // stays still.
            square.Ready = false;

            int spawnDivider = 0;
            for (int j = 0; j < AsteroidCountBySquare[i].Count; j++)
            {
                spawnDivider++;
                // The counter reaches 1 on every pass, so each asteroid waits 0.03 seconds of
                // scaled time before appearing.
                if(spawnDivider >= 1)
                {
                    yield return new WaitForSeconds(0.03f);
                    spawnDivider = 0;
                }

                GameObject asteroidGO = GetPooledAsteroid();
                asteroidGO.SetActive(true);

                // Codes above 1.5 are gold and codes below 0.5 spawn already destroyed; in the
                // tutorial the asteroid acts as normal but keeps its gold type for saving.
                var asteroidType = AsteroidCountBySquare[i][j] > 1.5f ? ASTEROID_TYPE.GOLD : ASTEROID_TYPE.NORMAL;
                var localAsteroidType = asteroidType;
                if (State == LevelState.Tuto) localAsteroidType = ASTEROID_TYPE.NORMAL;

                square.AddAsteroid(asteroidGO.GetComponent<HyperJumpAsteroid>(), (AsteroidCountBySquare[i][j] < 0.5f), i, asteroidType, localAsteroidType);
            }
            square.Ready = true;
        }
    }

    private float GetSquareCount()
    {
        return m_beltCount;
    }

    public void Save()
    {
        // With no belts, as after OnHyperjumpFinished, nothing is written and the previous save
        // stays.
        if (Squares.Count > 0)
        {
            string result = string.Empty;
            foreach (var s in Squares)
            {
                result += s.ToSave();
                result += ";";
            }
            result = result.Remove(result.Length - 1);
            ObscuredPrefs.SetString(PrefKey, result);
        }
    }
}
