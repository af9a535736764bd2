using UnityEngine;

public class LoadScene : MonoBehaviour
{
    // The name of the target scene
    public string SceneName;

    private void Start ()
    {
        LoadingScene.instance.LoadScene(SceneName);
    }
}
