/*
 * Reloads the scene that holds this button when it is clicked.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class BTN_ReloadScene : MonoBehaviour
{
    public string SceneName;

    public void OnClick()
    {
        SceneManager.LoadScene(gameObject.scene.name);
    }
}
