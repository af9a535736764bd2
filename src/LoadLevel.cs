/*
 * When clicked, swaps the idle ship for its launch version, then loads SceneName once 0.5 seconds
 * of scaled time have passed.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class LoadLevel : MonoBehaviour

{
	private bool GoTimer = false;
	private float Timer = 0.0f;
	public GameObject Ship_Idle;
	public GameObject Ship_GO;
	public string SceneName;

	public void Update(){
		if(GoTimer)
			Timer += Time.deltaTime;
		if(Timer >= 0.5f)
			SceneManager.LoadScene(SceneName);
	}
	public void OnClick ()
	{
		GoTimer = true;
		Ship_GO.SetActive (true);
		Ship_Idle.SetActive (false);
	}

}
