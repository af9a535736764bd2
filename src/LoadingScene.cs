/*
 * Shows a loading overlay that survives scene changes, with a random illustration and description.
 * It fades in, loads the target scene behind it, then fades out. The instance getter builds the
 * overlay from a Resources prefab on first use. LoadScene starts the timed coroutine and the
 * spinning indicator, and the coroutine stops both when it ends. All waits and fades use real
 * time, so the sequence runs even when Time.timeScale is zero.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class LoadingScene : MonoBehaviour
{
    public CanvasGroup Group;

    public Text         Label;
    public Image        Illu;
    public Text         Desc;
    public GameObject   LoadIndicator;

    public List<LoadingData> Datas;

    private static LoadingScene m_instance;
    private int m_currentAngle = 0;

    public static LoadingScene instance
    {
        get
        {
            if (m_instance == null)
            {
                m_instance = Instantiate(Resources.Load<LoadingScene>("Scene/LoadingScene"));
                DontDestroyOnLoad(m_instance.gameObject);
            }
            return m_instance;
        }
    }

    private void Awake ()
    {
        // Kept invisible until LoadScene fades it in.
        Group.alpha = 0;
    }

    public void LoadScene (string sceneName, string loadText = "UI_LOADING")
    {
        // Range with int bounds excludes the maximum, so Datas must hold at least one entry or the
        // indexing below throws.
        var      randomIndex = UnityEngine.Random.Range(0, Datas.Count);
        Illu.sprite           = Datas[randomIndex].Illu;
        Desc.text             = Datas[randomIndex].Description;

        Label.text           = "--" + TranslationBase.Instance.GetTranslationFor(loadText) + "--";
        Group.blocksRaycasts = true;

        var tween         = TweenAlpha.AddTween(Group.gameObject, 0f, 1f, 0.3f);
        tween.UnscaledTime = true;

        StartCoroutine(LoadSceneRoutine(sceneName));
        // 30 degrees every 0.2 s gives one full turn every 2.4 s.
        InvokeRepeating("TurnIndicator", 0.0f, 0.2f);
    }

    public void TurnIndicator()
    {
        this.m_currentAngle += 30;
        LoadIndicator.transform.localRotation = Quaternion.Euler(0f, 0f, this.m_currentAngle);
    }

    private IEnumerator LoadSceneRoutine(string sceneName)
    {
        // Lets the 0.3 s fade-in finish before switching scenes; in total the overlay stays up for
        // about 2.1 s.
        yield return new WaitForSecondsRealtime(0.8f);
        SceneManager.LoadScene(sceneName);
        yield return new WaitForSecondsRealtime(1.0f);

        var tween         = TweenAlpha.AddTween(Group.gameObject, 1f, 0f, 0.3f);
        tween.UnscaledTime = true;
        
        yield return new WaitForSecondsRealtime(0.3f);
        Group.blocksRaycasts = false;
        CancelInvoke("TurnIndicator");
    }
}
