/*
 * Pattern-module data for a planet's camera and distance settings, drawn in the editor as a red
 * wire sphere.
 */
using UnityEngine;

public class PlanetInfo : PatternModuleInfo
{
	[Header ("info")]
	public bool SetCameraTargetable = true;

	public float CameraZoom = 15.0f;
	public float DistanceModifier = 100.0f;

	void OnDrawGizmos ()
	{
		Gizmos.color = Color.red;
		Vector3 pos = transform.position;
		Vector3 scale = transform.lossyScale;
		// The radius is five times the x scale.
		Gizmos.DrawWireSphere (pos, 5 * scale.x);
	}
}
