/*
 * Reads taps on the launch pad and turns them into a take-off strength. Advance runs each frame. A
 * first tap either opens the pad at once, when the STARTJUMP upgrade level is 0, or starts the
 * player's charge coroutine and opens the pad when that ends. While the pad is open, m_value
 * bounces between 0 and 1 and is pushed to the gauges through PadValueChange. A tap while open
 * launches the player with the current value and destroys the launcher.
 */
using System;
using System.Collections;
using UnityEngine;

public class PadLauncher : MonoBehaviour
{
    public float GaugeSpeed;
    public PadElements PadElements;

    public PadElements.OnPadValueChange PadValueChange;

    private Player m_player;

    /// <summary>
    /// Starts at -1, so the first gauge frame drops below 0, is clamped to 0 and starts the gauge
    /// sound.
    /// </summary>
    private float m_value = -1.0f;
    private float m_fillDirection = 1;

    private bool m_pressed = false;
    private bool m_released = false;

    private Coroutine m_pressedCoroutine;
    private FMOD.Studio.EventInstance m_gaugeSound;

    public void Initialise(Player player)
    {
        m_player = player;
        PadElements = FindObjectOfType<PadElements>();
        if(PadElements != null)
            PadElements.Initialise(player);
    }

    public void Advance(float deltaTime)
    {
        if(Input.GetMouseButtonDown(0) && !m_player.IsUIClic())
        {
            // This sets m_pressed, so the next block also runs on the same click: with upgrade
            // level 0 a single tap launches at once with a value of 0.5.
            if(!m_pressed && m_player.Charac.GetUpgradeLevel(UpgradeButtonType.STARTJUMP) == 0) // Launcher hasn't been pressed yet, so open udders.
            {
                m_pressed = true;
                m_released = false;
                m_value = 0.5f;
                m_player.SkipJump(); // to reset jumper rotation
            }

            if(m_pressed && !m_released) // Launch was open, so release and take off!
            {
                FXsUtilities.Play(m_player.TakeOffFX);
                if (m_gaugeSound.isValid())
                {
                    m_gaugeSound.stop(FMOD.Studio.STOP_MODE.IMMEDIATE);
                    m_gaugeSound.release();
                }
                m_player.OnPadTakeOff(m_value);

                // The 1.3 s delay keeps the launcher alive briefly after take-off; m_released then
                // blocks any further launch.
                Destroy(gameObject, 1.3f);
                m_released = true;
            }

            // Skips the check when a charge coroutine is already stored, so extra taps during the
            // charge do not start a second one.
            if(!m_pressed && m_pressedCoroutine == null) // Start jump coroutine if pressed isn't yet done.
            {
                m_pressedCoroutine = StartCoroutine(PressedCoroutine());
            }
        }

        if(m_pressed && !m_released) // Udders are open, the value can start.
        {
            // Bounces the gauge; with GaugeSpeed 2 it rises from 0 to 1 in 0.5 s and falls back in
            // another 0.5 s.
            m_value += m_fillDirection * GaugeSpeed * Time.deltaTime;
            if (m_value > 1.0f)
            {
                m_value = 1.0f;
                m_fillDirection = -1.0f;
            }
            
            if (m_value < 0.0f)
            {
                // The gauge sound restarts each time the value bounces off 0, so it plays once per
                // full cycle.
                PlayGaugeSound();
                m_value = 0.0f;
                m_fillDirection = 1.0f;
            }

            if (PadValueChange != null)
                PadValueChange(m_value);
        }
    }

    private IEnumerator PressedCoroutine()
    {
        yield return StartCoroutine(m_player.OnChargeTakeOffCoroutine());
        m_pressed = true;
    }

    private void PlayGaugeSound()
    {
        if(m_gaugeSound.isValid())
        {
            m_gaugeSound.stop(FMOD.Studio.STOP_MODE.IMMEDIATE);
            m_gaugeSound.release();
        }

        m_gaugeSound = FMODUnity.RuntimeManager.CreateInstance("event:/SD/Bot/SFX_Bot_LaunchingJauge_01");
        m_gaugeSound.start();
    }

    public void OnFilledBonus()
    {
        m_player.RunInformation.ModifyGold(m_player.Charac.GetPunchingCoin(), false);

        for (int i = 0; i < 10; i++)
        {
            // Sends 10 pieces from near the top right of the view; each offset has a random x from
            // -0.5 to 0 and a y of 0.5.
            m_player.GivePiecesOffset(Camera.main.ViewportToWorldPoint(new Vector3(0.9f, 0.6f, 0)), new Vector3(-UnityEngine.Random.value, 1.0f, 0) * 0.5f, true, true);
        }
    }

    public float GetValue()
    {
        return m_value;
    }

    public void Cancel()
    {
        // Returns the launcher to its unpressed state, so the next tap starts a new charge.
        m_pressed = false;
        m_value = 0.0f;
        StopCoroutine(m_pressedCoroutine);
        m_pressedCoroutine = null;
        PadValueChange(m_value);
    }
}
