/*
 * Forwards a player hit to Parent with DestroyOnHit cleared, then plays a one-shot sound.
 */
using FMODUnity;
using UnityEngine;

public class LaserCollider : MonoBehaviour, IJumperCollider
{
	public void OnCollid(Player player)
	{
		// Set before Parent.OnCollid so that call sees the cleared flag.
		this.Parent.DestroyOnHit = false;
		this.Parent.OnCollid(player);
		RuntimeManager.PlayOneShot("event:/SD/Bot/SFX_Bot_Lazer_Death_01", default(Vector3));
	}

	public LaserMob Parent;
}
