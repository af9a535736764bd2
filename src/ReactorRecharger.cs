/*
 * A pickup that, when a player collides with it, refills the reactor by ReactorCharge, spawns a
 * pooled feedback effect, plays a one-shot sound and destroys itself.
 */
using UnityEngine;

public class ReactorRecharger : MonoBehaviour, IJumperCollider
{
    
    public int ReactorCharge = 100;
    [FMODUnity.EventRef]
    public string SoundName;
    [Header("Feedback")]
    public GameObject CollectFeedback;

    public void OnCollid(Player player)
    {
        player.Reactor.Refill(ReactorCharge);

        PoolManager.instance.GetObject(CollectFeedback, transform.position, Quaternion.identity);

        FMODUnity.RuntimeManager.PlayOneShot(SoundName);
        Destroy(gameObject);
    }
}
