/*
 * A singleton that survives scene loads, holding lootbox settings and a run counter. Collecting a
 * box sets the counter to 3, and each ended run lowers it by one, so a box is due again after
 * three runs.
 */
using UnityEngine;

public class LootboxManager : MonoBehaviour {

    private static LootboxManager m_instance;
    public LootboxLevel Content;
    [HideInInspector]
    public float LootboxSpawnPercent;

    private int m_runCountLootbox;

    public static LootboxManager instance
    {
        get
        {
            if (m_instance == null)
                m_instance = Instantiate(Resources.Load<LootboxManager>("LocalData/LootboxManager"));
            return m_instance;
        }
    }

    public void Awake()
    {
        if (m_instance == null)
        {
            m_instance = this;
            DontDestroyOnLoad(this.gameObject);
        }
	}

    public bool NeedLootbox()
    {
        // The counter starts at 0, so the first check returns true.
        return m_runCountLootbox <= 0;
    }

    public void OnRunEnded()
    {
        m_runCountLootbox--;
    }

    public void OnCollectLootbox()
    {
        m_runCountLootbox = 3;
    }
}
