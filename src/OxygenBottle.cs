/*
 * Counts down the jumper's oxygen while it flies. UpdateBottle is meant to run each frame and
 * returns false once the supply is gone. When the supply drops below half of its default it plays
 * a warning sound once and shows the visual if a reactor is present. Refill, Empty and OnJump
 * reset the amount or the consumption flag.
 */
using UnityEngine;

public class OxygenBottle : MonoBehaviour
{
    [HideInInspector]
    public float MaxFillAmount = 3.0f;
    [HideInInspector]
    public bool ConsumeOxygen = true;

    public GameObject Visual;

    private float m_currentFill = 3.0f;
    private FMOD.Studio.EventInstance m_warningSound;
    private bool m_lowOxygen;

    public void Initialise()
    {
        Visual.SetActive(false);
    }

    public bool UpdateBottle(bool hasReactor)
    {
        if (!ConsumeOxygen)
            return true;

        // Plays the warning only on the frame the fill first drops under 1.5; m_lowOxygen records
        // the previous frame's state.
        bool lowOxygen = m_currentFill < 1.5f;
        if (lowOxygen && !m_lowOxygen)
        {
            m_warningSound = FMODUnity.RuntimeManager.CreateInstance("event:/SD/Bot/SFX_Bot_Death_Warning_01");
            m_warningSound.start();
            // Releasing lets FMOD free the instance once it stops, while the handle still lets
            // OnUseReactor stop it early.
            m_warningSound.release();
        }
        m_lowOxygen = lowOxygen;
        Visual.SetActive(lowOxygen && hasReactor);

        // Drains one unit per second of scaled time, so a full 3.0 lasts 3 s and the warning
        // starts with 1.5 s left.
        m_currentFill -= Time.deltaTime;

        return m_currentFill > 0.0f;
    }

    public void OnJump()
    {
        transform.rotation = Quaternion.identity;
        ConsumeOxygen = true;
    }

    public void Refill()
    {
        m_currentFill = MaxFillAmount;
        Visual.SetActive(false);
    }

    public void Empty()
    {
        // 0.5 is under the 1.5 threshold, so the next update starts the warning and the bottle
        // runs out about 0.5 s later.
        m_currentFill = 0.5f;
    }

    public void OnUseReactor()
    {
        m_warningSound.stop(FMOD.Studio.STOP_MODE.ALLOWFADEOUT);
    }
}
