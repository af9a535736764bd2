/*
 * Shakes the object's local position each frame by a Perlin-noise offset on each axis. The offset
 * is added to the position recorded in OnEnable, or to the reference transform's current local
 * position when one is set. It also runs in edit mode.
 */
using UnityEngine;

[ExecuteInEditMode]
public class ShakeObject : MonoBehaviour 
{
	// Serialized private members.
	[SerializeField] private float time;
	[SerializeField] private Vector3 amplitudes;
	[SerializeField] private Vector3 frequencies;
	[SerializeField] private Vector3 seeds;
	[SerializeField] private Transform refTransform = null;
	
	// Private members.
	private Transform trsf;

	private Vector3 startPosition;
	
	// Methods.
	// -> MonoBehaviour's.
	private void Awake ()
	{
		this.trsf = this.transform;
    }

	private void OnEnable ()
	{
		// Record start position.
		if (this.refTransform == null)
			this.startPosition = this.trsf.localPosition;
	}

	private void Update ()
	{
		// Noise near 0–1 is remapped to -1..1 and then scaled: noise 0.75 with amplitude 2 gives
		// (0.75*2-1)*2 = 1.
		var x_offset = (Mathf.PerlinNoise (time * this.frequencies.x, this.seeds.x) * 2f - 1f) * this.amplitudes.x;
		var y_offset = (Mathf.PerlinNoise (time * this.frequencies.y, this.seeds.y) * 2f - 1f) * this.amplitudes.y;
		var z_offset = (Mathf.PerlinNoise (time * this.frequencies.z, this.seeds.z) * 2f - 1f) * this.amplitudes.z;

		Vector3 newPos = new Vector3(x_offset, y_offset, z_offset);

        if (refTransform == null)
            this.trsf.localPosition = this.startPosition + newPos;
        else
            this.trsf.localPosition = refTransform.localPosition + newPos;
	}
}
