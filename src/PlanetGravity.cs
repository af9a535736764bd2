/*
 * Gravity settings for a planet. GetGravity blends them, with lerp 0 giving NearGravityIntensity
 * and 1 giving GravityIntensity.
 */
using UnityEngine;

public class PlanetGravity : MonoBehaviour
{
	public bool Reject = false;

	[Header ("AutoSnap")]
	public bool AutoSnap = false;
	public float GravityIntensity = 1.0f;
	public float NearGravityIntensity = 1.0f;

	public float GetGravity(float lerp)
	{
		return Mathf.Lerp(NearGravityIntensity, GravityIntensity, lerp);
	}
}
