/*
 * Replaces the current scene with the one named by SceneToLoad whenever OnClic runs.
 */
using UnityEngine;
using UnityEngine.SceneManagement;


public class LoadSceneButton : MonoBehaviour
{
    public string SceneToLoad;

    public void OnClic()
    {
        SceneManager.LoadScene(SceneToLoad);
    }
}
