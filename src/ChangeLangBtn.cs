/*
 * Switches the game language. When the chosen code differs from the current one, it saves it under
 * the Language key, resets the time scale and reloads the first scene with a restart message.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using UnityEngine.SceneManagement;

public class ChangeLangBtn : MonoBehaviour
{
    public string Lang;
    public Popup popupPrefab;

    public GameObject CheckMark;

    public void OnClic()
    {
        if (TranslationBase.LanguageCode() != Lang)
        {
            PlayerPrefs.SetString("Language", Lang);
            TimeManager.instance.SetTimeScale(1, float.MaxValue);

            LoadingScene.instance.LoadScene(SceneManager.GetSceneAt(0).name, "LANG_NEED_RESTART");
        }

    }

}
