/*
 * Moves a player marker along a bar to show how far the current wave has come. BuildWave must set
 * the wave and pattern count before SetProgression is used.
 */
using UnityEngine;
using UnityEngine.UI;

public class ProgressionUIRoot : MonoBehaviour
{
    [Header("Progression")]
    public Image ProgressionBG;
    public GameObject PlayerProgression;

    private Vector3 m_expecedPosition;
    private int m_waveID;
    private int m_patternCount;

    public void BuildWave(int waveId, int patternCount)
    {
        m_waveID = waveId;
        m_patternCount = patternCount;
    }


    public void SetProgression(float meters)
    {
        int minmeterpat = PlanetTools.MeterfromPattern(m_waveID, 0, m_patternCount);
        int maxmeterpat = PlanetTools.MeterfromPattern(m_waveID, m_patternCount, m_patternCount);

        float currentNormalizedMetter = (meters - minmeterpat) / (maxmeterpat - minmeterpat);
        currentNormalizedMetter = Mathf.Clamp01(currentNormalizedMetter);

        // Maps 0..1 to plus or minus half the bar width. Start 100 m, end 300 m and 250 m give
        // 0.75, so a 400-wide bar places the marker 100 right of centre. The 0.7 lerp then eases
        // it there.
        m_expecedPosition = (currentNormalizedMetter - 0.5f) * new Vector3(ProgressionBG.rectTransform.rect.width, 0, 0);

        PlayerProgression.transform.localPosition = Vector3.Lerp(PlayerProgression.transform.localPosition, m_expecedPosition, 0.7f);
    }
}
