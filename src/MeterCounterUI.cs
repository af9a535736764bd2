/*
 * Turns the player's climb into a displayed distance. Each SetProgressionInformation call
 * interpolates between the meter values of the last solved pattern and the next one, keeps the
 * highest score seen, and eases the shown number towards that score. OnWaveChange must supply the
 * pattern count before the meter values mean anything. AddMeters and collectibles raise the score,
 * and GetBestScore caps what is reported.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class MeterCounterUI : MonoBehaviour
{
    private float m_bestY = -1;
    private float m_lastY = -1;

    private int m_bestScore = -1;
    private float m_writtenScore = -1;

    private int m_patternCount = 5;
    public Text MeterTExt;
    public ProgressionUIRoot ProgressionRoot;
    private bool m_addPatternSize;

    private int m_lastPatternSolved;
    private int m_previousStepScore;
    private int m_previousMaxScore;

    private int m_cheatedMeters;
    private bool m_finishedGame;

    // Use this for initialization
    public void Awake()
    {
        MeterTExt.text = string.Empty;
    }

    public void SetProgressionInformation(int wave, int resolvePattern, float yposition, float currentYPattern, int collectibleCount)
    {
        // A newly solved pattern makes the old best height the new floor of the interpolation.
        if(m_lastPatternSolved != resolvePattern)
            m_lastY = m_bestY;

        m_bestY = Mathf.Max(currentYPattern, m_bestY);

        m_lastPatternSolved = resolvePattern;
        var lerpLevel = 0.0f;
        if (m_lastY != m_bestY)
        {
            yposition = Math.Max(yposition, m_lastY);
            // Example: m_lastY 10, m_bestY 20 and yposition 15 give 0.5; the Max above keeps the
            // result from dropping below 0.
            lerpLevel = 1 - ((m_bestY - yposition) / (m_bestY - m_lastY));
        }
        var meter = PlanetTools.MeterfromPattern(wave, m_lastPatternSolved, m_patternCount);
        if (m_addPatternSize)
            meter += PlanetTools.GetPatternLength(wave, m_patternCount);

        if(m_previousMaxScore != meter)
        {
            m_previousStepScore = m_previousMaxScore;
            m_previousMaxScore = meter;
        }

        var ligtMeter = (int)Mathf.Lerp(m_previousStepScore, m_previousMaxScore, lerpLevel);
        m_bestScore = Math.Max(ligtMeter + m_cheatedMeters + (collectibleCount * 2500), m_bestScore);
        // Closes a fifth of the gap per call without passing the best score: moving from 0 towards
        // 1000 it shows 200, then 360.
        m_writtenScore = Math.Min(m_bestScore, m_writtenScore + ((m_bestScore - m_writtenScore) / 5));
        MeterTExt.text = (Mathf.Round(m_writtenScore).ToString() + ((collectibleCount <= 0) ? " m" : string.Empty)).ToString();

        ProgressionRoot.SetProgression(m_bestScore - m_cheatedMeters);
    }

    public void OnWaveChange(int waveid, int patternCount)
    {
        m_patternCount = patternCount;
        ProgressionRoot.BuildWave(waveid, patternCount);
    }

    public int GetBestScore()
    {
        if (m_finishedGame)
            return 50000;

        if (LocalSaveData.instance.GameMode == LevelState.DailyChallenge)
            return m_bestScore;
        
        // Outside the daily challenge the score is capped at 49000 and never reported below 0,
        // even before the first update while m_bestScore is still -1.
        return Mathf.Clamp(m_bestScore, 0, 49000);
            
    }

    public void SetAddPattern(bool add)
    {
        m_addPatternSize = add;
    }

    public void AddMeters(int i)
    {
        m_cheatedMeters += i;
    }

    public void FinishedGame()
    {
        m_finishedGame = true;
    }
}
