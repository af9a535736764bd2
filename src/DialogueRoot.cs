/*
 * Shows a sequence of dialogue lines for each wave over a dimmed overlay. OnNewWave opens the
 * panel and shows the first line. Each OnPassDialogue call fades out the current line and shows
 * the next one. Once the wave's count from m_dialogueCountPerWave is used up, the panel closes and
 * the root is deactivated. Every tween and wait uses unscaled time, so the sequence still runs
 * when the time scale is reduced.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class DialogueRoot : MonoBehaviour
{
    /// <summary>
    /// Indexed by wave number minus one; each entry is how many lines that wave shows.
    /// </summary>
    public List<int> m_dialogueCountPerWave;
    public Image Fader;
    public Image MechIllu;
    public Text Dialogue;
    public GameObject Root;
    public GameObject Panel;
    public GameObject ButtonObj;
    public Canvas Canvas;
    private int m_curentWaveID;
    private int m_curentDialogueID;
    private CanvasGroup m_group;
    private bool m_closing = false;
    private bool m_passing = false;

    public void Awake()
    {
        Root.SetActive(false);
        Fader.color = new Color(0.0f,0.0f,0.0f,0.0f);
        Panel.transform.localScale = Vector3.zero;
        m_group = Panel.GetComponent<CanvasGroup>();
        m_group.alpha = 0.0f;
        Canvas.worldCamera = FindObjectOfType<CameraRoot>().uiCamera;

        // For these language codes the best-fit text size range is raised to 45–50.
        string languageCode = TranslationBase.LanguageCode();
        if (  string.Equals(languageCode, "JP",System.StringComparison.CurrentCultureIgnoreCase)
            || string.Equals(languageCode, "ZH-CN", System.StringComparison.CurrentCultureIgnoreCase)
            || string.Equals(languageCode, "ZH-TW", System.StringComparison.CurrentCultureIgnoreCase)
            || string.Equals(languageCode, "RU", System.StringComparison.CurrentCultureIgnoreCase)
            || string.Equals(languageCode, "KO", System.StringComparison.CurrentCultureIgnoreCase)
            || string.Equals(languageCode, "AR", System.StringComparison.CurrentCultureIgnoreCase) )
        {
            Dialogue.resizeTextMinSize = 45;
            Dialogue.resizeTextMaxSize = 50;
        }
    }

    public void OnNewWave(int waveID)
    {
        m_curentWaveID = waveID-1;
        m_curentDialogueID = -1;
        Dialogue.text = string.Empty;
        m_closing = false;
        Open();
        StartCoroutine(PassDialogue());
    }

    private void Open()
    {
        Root.SetActive(true);
        TweenAlpha.AddTween(MechIllu.gameObject, 0.0f, 1.0f, 0.1f).UnscaledTime = true;
        TweenAlpha.AddTween(Fader.gameObject, 0.0f, 0.75f, 0.1f).UnscaledTime = true;
        TweenAlpha.AddTween(Panel.gameObject, 0.0f, 1.0f, 0.1f).UnscaledTime = true;
        TweenScale.AddTween(Panel, Vector3.zero, Vector3.one, 0.1f,TweenTools.GetBumpFrames()).UnscaledTime = true;
    }

    public void OnPassDialogue()
    {
        // Ignores clicks during the 0.3 s fade-out, so the line counter cannot advance twice for
        // one fade.
        if (m_passing)
            return;
        StartCoroutine(PassDialogue());
        TweenScale.AddTween(ButtonObj, Vector3.one * 0.75f, Vector3.one, 0.2f).UnscaledTime = true;
    }

    private IEnumerator PassDialogue()
    {
        //Fade text
        if (m_curentDialogueID >= 0)
        {
            m_passing = true;
            TweenAlpha.AddTween(Dialogue.gameObject, 1.0f, 0.0f, 0.3f).UnscaledTime = true;
            yield return new WaitForSecondsRealtime(0.3f);
            m_passing = false;
        }

        m_curentDialogueID++;
        if (m_curentDialogueID < m_dialogueCountPerWave[m_curentWaveID])
        {
            string txt = "W" + m_curentWaveID.ToString() + "_DIAL_" + string.Format("{0:D3}", m_curentDialogueID);
            Dialogue.text = txt;
            TweenAlpha.AddTween(Dialogue.gameObject, 0.0f, 1.0f, 0.3f).UnscaledTime = true;
        }
        else
        {
            Close();
        }
    }

    private void Close()
    {
        // Keeps the close tweens and the Disable coroutine from starting more than once.
        if (!m_closing)
        {
            m_closing = true;
            TweenAlpha.AddTween(Fader.gameObject, 0.5f, 0.0f, 0.1f).UnscaledTime = true;
            TweenAlpha.AddTween(Panel.gameObject, 1.0f, 0.0f, 0.1f).UnscaledTime = true;
            TweenScale.AddTween(Panel, Vector3.one, Vector3.zero, 0.1f).UnscaledTime = true;
            TweenAlpha.AddTween(MechIllu.gameObject, 1.0f, 0.0f, 0.1f).UnscaledTime = true;
            StartCoroutine(Disable());
        }
    }

    private IEnumerator Disable()
    {
        // Waits past the 0.1 s close tweens before deactivating the root.
        yield return new WaitForSecondsRealtime(0.4f);
        Root.SetActive(false);
    }
}
