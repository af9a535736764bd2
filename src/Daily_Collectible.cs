/*
 * When the player touches it, plays a pickup sound, spawns pooled feedback, bumps the player's
 * daily count, fires the pick event, then destroys itself.
 */
using FMODUnity;
using UnityEngine;

public class Daily_Collectible : MonoBehaviour, IJumperCollider
{

    [Header("Feedback")]
    public GameObject CollectFeedback;

    public void OnCollid(Player player)
    {
        RuntimeManager.PlayOneShot("event:/SD/Bot/SFX_Bot_PowerUp_Blaster_01");

        PoolManager.instance.GetObject(CollectFeedback, transform.position, Quaternion.identity);

        player.DailyCollectibleCount++;
        player.OnDailyCollectiblePick.Invoke();

        Destroy(gameObject);
    }
}
