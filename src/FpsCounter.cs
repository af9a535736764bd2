/*
 * Removes its own game object as soon as it wakes; its Update averages unscaled frame times in
 * batches of eleven and writes whole-number frames per second.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class FpsCounter : MonoBehaviour
{
	public Text fpsLabel;
	private List<float> fps= new List<float>();



	public void Awake(){
		Destroy (gameObject);
	}

	void Update () {
		fps.Add (Time.unscaledDeltaTime);
		if (fps.Count > 10) {
			float sum = 0;
			for (int i = 0; i < fps.Count; i++) {
				sum += fps [i];
			}
			fpsLabel.text = ((int)(fps.Count / sum)) + "";
			fps.Clear ();
		}
	}
}
