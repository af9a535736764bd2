/*
 * Shows the player's level progression on a row of sprite renderers and, in daily-challenge mode,
 * a countdown to the next day plus per-day star ratings. BuildProgression runs from Awake. It
 * marks renderers as reached or locked from the saved best wave, then places ProgressionRoot
 * between two renderers by how far the best run got toward the next level's distance. BuildDaily
 * switches the same renderers and marker to the daily layout. In that mode Update overwrites
 * BestText every frame with the time left until the next date from
 * DailyChallengeManager.GetUTC7Date.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ProgressionVisualRoot : MonoBehaviour 
{
    public Sprite ReachedSprite;
    public Sprite LockedSprite;
    /// <summary>
    /// Ordered markers, one per level or day; index i is the marker for level i, and neither build
    /// loop touches the last entry.
    /// </summary>
    public List<SpriteRenderer> Renderers;

    public Text BestText;

    public GameObject ProgressionRoot;
    public GameObject BestRoot;

    [Header("Daily")]
    public List<SpriteRenderer> Stars;
    public GameObject StarRoot;
    public Sprite StarRootSprite;

    [Header("Top")]
    public SpriteRenderer TopRenderer;
    public Sprite MeteorSprite;
    public Sprite BoulonSprite;

    public void Awake()
    {
        BuildProgression();
    }
    private void Update()
    {
        if(LocalSaveData.instance.GameMode == LevelState.DailyChallenge)
        {
            System.DateTime now = DailyChallengeManager.GetUTC7Date();
            System.DateTime tomorrow = now.Date.AddDays(1);
            // Time left until midnight of that date; e.g. at 22:15:30 this gives 01:44:30.
            System.TimeSpan time_span = tomorrow - now;
            BestText.text = string.Format("{0:D2}:{1:D2}:{2:D2}",
                time_span.Hours, time_span.Minutes,
                time_span.Seconds);
        }
        
    }
    public void BuildProgression()
    {
        TopRenderer.sprite = MeteorSprite;
        StarRoot.SetActive(false);

        float bestRun = CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetFloat("BestRun", 0f);
        BestText.text = PlanetTools.GetReadableInt((int)bestRun)+ " m";

        // Saved best wave plus one; with BestWave 2, renderers 1 and 2 show as reached.
        int curentLevel = CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt("BestWave")+1;

        Renderers[0].sprite = ReachedSprite;
        // Renderer 0 is set to reached just above and the last renderer is skipped, so only
        // indices 1 to Count-2 change here.
        for (int i = 1; i < Renderers.Count-1; i++)
        {
            if(curentLevel > i)
            {
                Renderers[i].sprite = ReachedSprite;
            }
            else
            {
                Renderers[i].sprite = LockedSprite;
            }
        }

        // With no recorded run there is no marker position to compute, so the marker is hidden and
        // the method stops.
        if (bestRun == 0f)
        {
            ProgressionRoot.SetActive(false);
            return;
        }
        //position du bot
        //playerProgress
        //dist from previous to playerPrevious
        int from = PlanetTools.MeterfromPattern(curentLevel - 1, 0, 0);
        int next = PlanetTools.MeterfromPattern(curentLevel, 0, 0);
        // Fraction of the way from the previous level's start distance to the next one; e.g. from
        // 100, next 200 and best 150 give 1 - 50/100 = 0.5.
        float progress = 1f - (next - bestRun) / (next - from);
        // Lerps between renderers curentLevel-1 and curentLevel, so curentLevel must be below
        // Renderers.Count.
        Vector3 gPos = Vector3.Lerp(Renderers[curentLevel - 1].transform.position, Renderers[curentLevel].transform.position , progress);
        ProgressionRoot.transform.position = gPos;
    }
    public void BuildDaily(List<int> dailySucces,int todayID)
    {
        StarRoot.SetActive(true);
        TopRenderer.sprite = BoulonSprite;
        ProgressionRoot.SetActive(true);
        Renderers[0].sprite = ReachedSprite;
        for (int i = 0; i < Renderers.Count-1; i++)
        {
            for (int s = 0; s < 3; s++)
            {
                if (dailySucces[i] >  s)
                {
                    Stars[i * 3 +s].gameObject.SetActive(true);
                }
                else
                {
                    Stars[i * 3 + s].gameObject.SetActive(false);
                }
                // Days after todayID show as locked, while today and earlier days get the star
                // base sprite; this is reassigned on each of the three star passes with the same
                // result.
                if(i > todayID)
                {
                    Renderers[i].sprite = LockedSprite;
                }
                else
                {
                    Renderers[i].sprite = StarRootSprite;
                }
            }
        }
        // In daily mode the marker sits exactly on today's renderer.
        Vector3 gPos = Renderers[todayID].transform.position;
        ProgressionRoot.transform.position = gPos;
    }
}
