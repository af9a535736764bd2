/*
 * Keeps session data in a singleton that survives scene loads: the game mode, asteroid counters, a
 * sorted list of death positions and a set of skins not yet viewed. The getter loads a prefab from
 * Resources on first access. Awake registers the first instance and creates its death list.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using System.Collections.Generic;
using UnityEngine;

public class LocalSaveData : MonoBehaviour
{
    private static LocalSaveData m_instance;

    public LevelState                   GameMode;

    public int                          AsteroidLineCollide;
    public int                          AsteroidDestroyCount;
    public int                          AsteroidRemainingCount;

    private List<int>                   m_deathPosition;
    private List<string >               m_newSkins;

    public bool                         NeedPromoPopup = true;
    public string                       PurchaseString = string.Empty;

    public static LocalSaveData instance
    {
        get
        {
            if (m_instance == null)
                m_instance = Instantiate(Resources.Load<LocalSaveData>("LocalData/LocalSaveData"));
            return m_instance;
        }
    }

    public void Awake()
    {
        // Only the first instance is registered and given a death list; later instances leave
        // m_instance unchanged.
        if (m_instance == null)
        {
            m_instance = this;
            m_deathPosition = new List<int>();
            DontDestroyOnLoad(this.gameObject);
        }
    }

    public void Build()
    {
    }

    public void AddDeath(int position)
    {
        m_deathPosition.Add(position);
        // Keeps positions in ascending order, which GetDeathPositionBetween relies on when
        // trimming.
        m_deathPosition.Sort();
    }

    public List<int> GetDeathPosition()
    {
        // Returns the stored list itself, so changes made by the caller alter the kept state.
        return m_deathPosition;
    }

    public List<int> GetDeathPositionBetween(int low, int high)
    {
        List<int> deathBetween = new List<int>();
        foreach(var death in m_deathPosition)
        {
            // The range is half-open: low is included and high is excluded.
            if (death >= low && death < high)
                deathBetween.Add(death);
        }

        // Removing from the front of an ascending list keeps the 15 highest positions; with 17
        // matches, the two lowest are dropped.
        while (deathBetween.Count > 15)
            deathBetween.RemoveAt(0);
        return deathBetween;
    }

    public bool HasNewSkin()
    {
        if (m_newSkins == null)
            return false;
        return m_newSkins.Count > 0;
    }

    public void AddNewSkin(string skinName)
    {
        if (m_newSkins == null)
            m_newSkins = new List<string>();

        if (!m_newSkins.Contains(skinName))
            m_newSkins.Add(skinName);
    }

    public void OnSkinView(string skinName)
    {
        if (m_newSkins != null && m_newSkins.Contains(skinName))
            m_newSkins.Remove(skinName);
    }

    public bool IsNewSkin(string skinProductName)
    {
        if (m_newSkins == null)
            return false;
        return m_newSkins.Contains(skinProductName);
    }
}
