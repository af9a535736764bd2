/*
 * On player contact, plays a pickup sound, notifies the challenge tracker, spawns pooled feedback,
 * adds FuelAmount scaled by the character's amplificator to the tanker, and removes the barrel.
 */
using UnityEngine;

public class Fuel_Barrel : MonoBehaviour, IJumperCollider
{
    public float FuelAmount = 15;

    [Header("Feedback")]
    public GameObject CollectFeedback;

    public void OnCollid(Player player)
    {
        FMODUnity.RuntimeManager.PlayOneShot("event:/SD/Bot/SFX_Bot_Energy_PickUp_01", Vector3.zero);
        player.ChallengeManager.OnFuelCollect();
        PoolManager.instance.GetObject(CollectFeedback, transform.position, Quaternion.identity);
        player.Tanker.AddFuel(FuelAmount * player.Charac.GetFuelAmplificator());
        Destroy(gameObject);
    }
}
