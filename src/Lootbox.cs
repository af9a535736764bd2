/*
 * When a player collides, spawns the pickup feedback at the box with no rotation, records it in
 * the player's run, plays the sound, then removes itself.
 */
using UnityEngine;
using FMODUnity;

public class Lootbox : MonoBehaviour , IJumperCollider
{

	
	[Header("Feedback")]
	public GameObject CollectFeedback;
	[EventRef]public string SoundName;

	public void OnCollid(Player player)
	{
		// On créée le feedback de ramassage
		Instantiate(CollectFeedback , transform.position , new Quaternion(0 , 0 , 0 , 1));
		player.RunInformation.CollectLootbox();
		RuntimeManager.PlayOneShot(SoundName);
		Destroy(gameObject);
	}

}
