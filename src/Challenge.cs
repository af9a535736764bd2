/*
 * Progress of one active challenge. curentDataCount grows through AddData or is overwritten by
 * SetData; OnStartRun keeps its value at the start of the run in StartRunData, so the cards can
 * animate from the start-of-run rate to the current one. Rates are counts over the threshold,
 * clamped to 0..1.
 */
using UnityEngine;

public class Challenge
{
    public ChallengeData Data;
    public int curentDataCount;
    public int StartRunData;

    public Challenge(ChallengeData data)
    {
        Data = data;
    }

    public void OnStartRun()
    {
        StartRunData = curentDataCount;
    }

    public void AddData(int count)
    {
        curentDataCount += count;
    }

    public void SetData(int count)
    {
        curentDataCount = count;
    }

    public float GetCompletionRate()
    {
        return Mathf.Clamp01((float)curentDataCount / Data.Datatreshold);
    }

    public float GetInitialCompletionRate()
    {
        return Mathf.Clamp01((float)StartRunData / Data.Datatreshold);
    }
}
