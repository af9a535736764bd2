/*
 * Plays a two-stage feedback on a UI image. First a dimming fader fades in while the visual scales
 * up with a bump and spins two full turns. After one real-time second, the fader fades out and the
 * visual shrinks while sliding 450 units right. PlayAnimation is a coroutine and must be run with
 * StartCoroutine.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class GoldMultiplierFeedback : MonoBehaviour
{
    #region Public Properties

    public Image Fader;
    public Image Visual;
    #endregion
    #region Private Fields
    
    private Vector3 m_initialPosition;
    #endregion
    #region Methods

    public void Awake()
    {
        Initialise();
    }

    private void Initialise()
    {
        Fader.gameObject.SetActive(false);
        Fader.color = new Color(0f, 0f, 0f, 0f);
        Visual.transform.localScale = Vector3.zero;
        m_initialPosition = Visual.transform.localPosition;
    }
    
    public IEnumerator PlayAnimation()
    {
        // A zero stored position is read as not yet initialised, which covers plays started before
        // Awake has run.
        if(m_initialPosition == Vector3.zero)
        {
            Initialise();
        }

        Visual.transform.localPosition = m_initialPosition;
        gameObject.SetActive(true);
        Fader.gameObject.SetActive(true);
        TweenScale.AddTween(Visual.gameObject, Vector3.zero, Vector3.one, 0.5f, TweenTools.GetBumpFrames());
        TweenRotation.AddTween(Visual.gameObject, Vector3.zero, new Vector3(0f, 0f, -720), 0.5f);
        TweenAlpha.AddTween(Fader.gameObject, 0f, 0.5f, 0.5f);

        // Real-time waits keep the sequence length fixed even while other code changes the time
        // scale.
        yield return new WaitForSecondsRealtime(1f);

        TweenAlpha.AddTween(Fader.gameObject, 0.5f, 0f, 0.2f);
        TweenScale.AddTween(Visual.gameObject, Vector3.one, Vector3.one * 0.2f, 0.5f);
        TweenPosition.AddTween(Visual.gameObject, Visual.transform.localPosition, Visual.transform.localPosition + new Vector3(450f, 0f), 0.5f);

        yield return new WaitForSecondsRealtime(0.2f);
        Fader.gameObject.SetActive(false);
    }
    #endregion
}
