/*
 * Pickup countdown display that stays upright and fades its stars out as time runs down. For the
 * last 1.5 s it blinks its background white and red, and it keeps blinking until Reset.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class PowerUPVisual : MonoBehaviour
{
    public List<SpriteRenderer> Stars;
    public SpriteRenderer BG;

    private float m_timer;
    private bool m_white;

    private bool m_onEnd;

    public void Update()
    {
        transform.rotation = Quaternion.identity;
    }

    public void SetRemaingTime(float remining, float total)
    {
        float remainingBeforeBlink = remining - 1.5f;
        float remaining01 = remainingBeforeBlink / (total - 1.5f);

        if (remainingBeforeBlink < 0 && !m_onEnd)
        {
            m_onEnd = true;
        }

        if (m_onEnd)
        {
            m_timer -= Time.deltaTime;
            if (m_timer < 0)
            {
                m_timer = 0.1f;
                m_white = !m_white;
                if (m_white)
                    BG.color = Color.white;
                else
                    BG.color = Color.red;
            }
        }
        else
        {
            for (int i = 0; i < Stars.Count; i++)
            {
                // Example: total 10 s with 5.75 s left gives 4.25 / 8.5 = 0.5. With four stars the
                // alphas are 2, 1, 0 and -1, so two stars show.
                Stars[i].color = new Color(1, 1, 1, remaining01 * Stars.Count - i);
            }
        }
    }

    public void Reset()
    {
        BG.color = Color.white;

        m_timer = 0.1f;
        m_onEnd = false;
    }
}
