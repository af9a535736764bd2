/*
 * Loads the scene named by SceneName whenever OnClick is called, replacing the currently loaded
 * scenes.
 */
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.EventSystems;

public class ChangeScene : MonoBehaviour
{
    public string SceneName;
    
	public void OnClick()
    {
        SceneManager.LoadScene(SceneName);
    }
}
