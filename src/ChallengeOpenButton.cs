/*
 * Hides the challenge button's root until the saved, tamper-protected story progression reaches 3,
 * checking both on Awake and on Initialise. Initialise also keeps the challenge panel and marks
 * its root as reloadable. A click asks the parent canvas to open the challenge screen, plays a
 * click sound and bounces the visual.
 */
using UnityEngine;
using UnityEngine.UI;
using CodeStage.AntiCheat.ObscuredTypes;

public class ChallengeOpenButton : MonoBehaviour
{
    public GameObject Root;
    public SplashCanvas Parent;
    public GameObject Visual;

    ChallengeViewPanel m_challengeRoot;

    public void Awake()
    {
        if (ObscuredPrefs.GetInt("StoryProgression", 0) < 3)
        {
            Root.SetActive(false);
        }
    }

    public void Initialise(Player player, ChallengeViewPanel ChallengeRoot)
    {
        if (ObscuredPrefs.GetInt("StoryProgression", 0) < 3)
        {
            Root.SetActive(false);
        }
        m_challengeRoot = ChallengeRoot;
        m_challengeRoot.ChallengeRoot.CanReload = true;

    }

    public void OnClic()
    {
        Parent.OpenChallenge();

        FMODUnity.RuntimeManager.PlayOneShot("event:/SD/Shop/SFX_Shop_Tab_ClickOn_01");
        // The visual springs from 0.8 to full scale over 0.15 seconds, using unscaled time.
        TweenScale.AddTween(Visual, Vector3.one * 0.8f, Vector3.one * 1f, 0.15f).UnscaledTime = true;
    }
}
