/*
 * An enemy whose eye sprite points toward the player each frame, 0.15 units off its centre.
 */
using UnityEngine;

public class Pike : BaseEnemy
{
	public SpriteRenderer Eye;

	public virtual void Update ()
	{
		Vector3 directionTarget = m_player.transform.position - transform.position;
		Eye.transform.localPosition = directionTarget.normalized * 0.15f;

	}
}
