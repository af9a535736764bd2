/*
 * Owns Time.timeScale. A scale can be set for a number of real seconds, after which the default
 * scale comes back (float.MaxValue keeps it until the next change); a new default applies at once
 * unless a timed scale is still running. A pause holds time at 0 whatever else is asked, and its
 * release goes back to the default scale. Created on first use and kept across scenes, so it works
 * from the first Awake of the first scene.
 */
using System.Collections;
using UnityEngine;

public class TimeManager : MonoBehaviour
{
    private static TimeManager m_instance;

    public static TimeManager instance
    {
        get
        {
            if (m_instance == null)
            {
                GameObject go = new GameObject("TimeManager");
                DontDestroyOnLoad(go);
                m_instance = go.AddComponent<TimeManager>();
            }
            return m_instance;
        }
    }

    private float m_defaultTimeScale = 1.0f;
    private float m_timeScale = 1.0f;
    // Real time at which a timed scale ends; float.MaxValue when none is running.
    private float m_timeScaleEnd = float.MaxValue;
    private bool m_paused = false;

    private void Update()
    {
        if (Time.unscaledTime >= m_timeScaleEnd)
        {
            m_timeScaleEnd = float.MaxValue;
            m_timeScale = m_defaultTimeScale;
            Apply();
        }
    }

    /// <summary>
    /// Sets the scale for duration real seconds, then the default scale comes back; with
    /// float.MaxValue the scale stays until something else changes it.
    /// </summary>
    public void SetTimeScale(float scale, float duration = float.MaxValue)
    {
        m_timeScale = scale;
        m_timeScaleEnd = duration >= float.MaxValue ? float.MaxValue : Time.unscaledTime + duration;
        Apply();
    }

    /// <summary>
    /// The scale that timed scales return to. It applies at once, unless a timed scale is running:
    /// then it applies when that one ends.
    /// </summary>
    public void SetDefaultTimeScale(float scale)
    {
        m_defaultTimeScale = scale;
        if (m_timeScaleEnd >= float.MaxValue)
        {
            m_timeScale = scale;
            Apply();
        }
    }

    /// <summary>
    /// After delay real seconds, SetTimeScale(scale, duration).
    /// </summary>
    public void SetTimeScaleDelayed(float scale, float delay, float duration)
    {
        StartCoroutine(SetTimeScaleDelayedRoutine(scale, delay, duration));
    }

    private IEnumerator SetTimeScaleDelayedRoutine(float scale, float delay, float duration)
    {
        yield return new WaitForSecondsRealtime(delay);
        SetTimeScale(scale, duration);
    }

    /// <summary>
    /// Same as SetTimeScale: its duration is counted in real (unscaled) seconds too.
    /// </summary>
    public void SetUnscaleTimeScale(float scale, float duration)
    {
        SetTimeScale(scale, duration);
    }

    /// <summary>
    /// true holds time at 0 until released, whatever scale is asked meanwhile; false releases it
    /// and goes back to the default scale (the menus that pause set the scale to 0 before).
    /// </summary>
    public void SetPause(bool paused)
    {
        m_paused = paused;
        if (!paused)
        {
            m_timeScale = m_defaultTimeScale;
            m_timeScaleEnd = float.MaxValue;
        }
        Apply();
    }

    private void Apply()
    {
        Time.timeScale = m_paused ? 0.0f : m_timeScale;
    }
}
