/*
 * Hides this panel on start until the stored StoryProgression value reaches 1, and on request
 * makes every child GetLootCount reload its info from the given player.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

public class LootGiftPanel : MonoBehaviour
{

    private void Start()
    {
        if (ObscuredPrefs.GetInt("StoryProgression", 0) < 1)
        {
            gameObject.SetActive(false);
        }
    }

    public void RefreshLootCount(Player player)
    {
        var texts = GetComponentsInChildren<GetLootCount>();

        foreach (var text in texts)
        {
            text.LoadInfo(player);
        }
    }
}
