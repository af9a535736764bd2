/*
 * Hands out copies of prefabs and reuses them: an object goes back to the pool by being set
 * inactive, and GetObject gives out an inactive copy of the same prefab again before making a new
 * one. Created on first use in the scene that asks; Create starts an empty pool for a level.
 */
using System.Collections.Generic;
using UnityEngine;

public class PoolManager : MonoBehaviour
{
    private static PoolManager m_instance;

    public static PoolManager instance
    {
        get
        {
            if (m_instance == null)
            {
                m_instance = new GameObject("PoolManager").AddComponent<PoolManager>();
            }
            return m_instance;
        }
    }

    private Dictionary<GameObject, List<GameObject>> m_pools = new Dictionary<GameObject, List<GameObject>>();

    public void Create()
    {
        m_pools = new Dictionary<GameObject, List<GameObject>>();
    }

    public GameObject GetObject(GameObject prefab, Vector3 position, Quaternion rotation)
    {
        List<GameObject> pool;
        if (!m_pools.TryGetValue(prefab, out pool))
        {
            pool = new List<GameObject>();
            m_pools.Add(prefab, pool);
        }

        // Copies destroyed meanwhile (with their scene, or by themselves) leave the pool.
        pool.RemoveAll(pooled => pooled == null);

        foreach (GameObject pooled in pool)
        {
            if (!pooled.activeSelf)
            {
                pooled.transform.position = position;
                pooled.transform.rotation = rotation;
                pooled.SetActive(true);
                return pooled;
            }
        }

        GameObject created = Instantiate(prefab, position, rotation);
        pool.Add(created);
        return created;
    }
}
