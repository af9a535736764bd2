/*
 * Holds one asteroid belt: its asteroids, its row height, and the horizontal speed and offset the
 * asteroids read every frame. It serialises its asteroids to comma-separated type codes for
 * saving.
 */
using System.Collections.Generic;
using UnityEngine;

public class HyperJumpAsteroidSquare
{
    private List<HyperJumpAsteroid> _asteroids = new List<HyperJumpAsteroid>();
    private int _index;

    public float XSpeed;
    public float XOffset;

    [HideInInspector]
    public bool Ready = false;

    private HyperJumpAsteroidManager m_manager;

    public HyperJumpAsteroidSquare(int index, HyperJumpAsteroidManager manager)
    {
        m_manager = manager;
        _index = index;
    }
    public void AddAsteroid(HyperJumpAsteroid asteroid, bool destroyed, int line, ASTEROID_TYPE type, ASTEROID_TYPE localType)
    {
        _asteroids.Add(asteroid);
        // Square must be set before Initialise, which reads the belt count, offset and row height.
        asteroid.Square = this;
        asteroid.Initialise(m_manager, destroyed, line, type, localType);
    }

    public int AsteroidCount()
    {
        return _asteroids.Count;
    }

    public string ToSave()
    {
        string result = string.Empty;
        foreach(var e in _asteroids)
        {
            if(!string.IsNullOrEmpty(result))
            {
                result += ",";
            }
            result += (e != null && !e.Destroyed) ? e.GetAsteroidType() : 0;
        }
        return result;
    }

    public float GetY()
    {
        // Belts are 8 units apart starting at y = -10: index 0 at -10, 1 at -2, 2 at 6.
        return _index * 8 - 10.0f;
    }
}
