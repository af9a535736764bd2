/*
 * Startup loader that stores the running app version in obscured prefs when it differs from the
 * saved one, and loads the saved audio settings. It then waits 0.2 real seconds and loads the
 * SplashScreen scene.
 */
using System.Collections;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using UnityEngine.SceneManagement;

public class InitialSettings : MonoBehaviour
{
    public string SceneName;

    private void Start ()
    {
        //* Store current version

        if(ObscuredPrefs.GetString("Version", "0") != Application.version)
        {
            ObscuredPrefs.SetString("Version", Application.version);
        }

        //* Load local settings

        AudioSaveManager.LoadAudioPreferences();

        StartCoroutine(Load());
    }

    private IEnumerator Load ()
    {
        // A realtime wait is used so that time scale cannot delay the scene load.
        yield return new WaitForSecondsRealtime(0.2f);

        SceneManager.LoadScene("SplashScreen");
    }
}
