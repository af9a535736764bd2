/*
 * The daily challenge's calendar: the results of the current week, Monday first, read from the
 * "M.D" keys that DailyChallengeManager saves, with the dates shifted to UTC-7 as it does. Each
 * CalendarDateItem cell shows the day of the month, whether the day was won (one star or more)
 * and whether it was won with every star; a click on a cell shows that day's score. A week won
 * every day unlocks RewardSkin.
 * It stands on the same object as CalendarRoot, the panel that DailyChallengePanel opens:
 * CalendarRoot shows and hides it, this holds the calendar itself.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class CalendarController : MonoBehaviour
{
    public static CalendarController _calendarInstance;

    /// <summary>
    /// The seven cells of the week, Monday first.
    /// </summary>
    public List<CalendarDateItem> DateItems = new List<CalendarDateItem>();

    public Skin RewardSkin;

    private const int k_starsMax = 3;

    private string m_selectedDay;

    public void Awake()
    {
        _calendarInstance = this;
    }

    /// <summary>
    /// Stars (0 to 3) of each day of the current week, Monday first; daysDone is the number of
    /// days of the week before today, i.e. today's index.
    /// </summary>
    public List<int> GetWeekProgression(out int daysDone)
    {
        DateTime monday;
        var week = new List<int>();
        foreach (var data in GetWeekData(out daysDone, out monday))
        {
            week.Add(data.StarCount);
        }
        return week;
    }

    public void Refresh()
    {
        int daysDone;
        DateTime monday;
        List<DailyChallengeData> week = GetWeekData(out daysDone, out monday);

        if (m_selectedDay == null)
            m_selectedDay = monday.AddDays(daysDone).Day.ToString();

        for (int i = 0; i < DateItems.Count && i < week.Count; i++)
        {
            CalendarDateItem item = DateItems[i];
            string day = monday.AddDays(i).Day.ToString();

            item.LabelText.text = day;
            item.ScoreText.text = week[i].Score.ToString();
            item.ScoreText.gameObject.SetActive(day == m_selectedDay);
            item.SuccessRoot.SetActive(week[i].StarCount > 0);
            item.BigSuccessRoot.SetActive(week[i].StarCount >= k_starsMax);
        }
    }

    public void OnDateItemClick(string dayText)
    {
        m_selectedDay = dayText;
        Refresh();
    }

    /// <summary>
    /// The reward skin once every day of the week is won, unless it is owned already; null
    /// otherwise. Reads only saved data, so it also answers after the calendar's panel is gone.
    /// </summary>
    public Skin GetUnlockedSkin()
    {
        if (RewardSkin == null || PurchaseSaver.HasSkin(RewardSkin.ProductName))
            return null;

        int daysDone;
        DateTime monday;
        foreach (var data in GetWeekData(out daysDone, out monday))
        {
            if (data.StarCount <= 0)
                return null;
        }

        return RewardSkin;
    }

    private static List<DailyChallengeData> GetWeekData(out int daysDone, out DateTime monday)
    {
        DateTime today = DailyChallengeManager.GetUTC7Date().Date;
        daysDone = ((int)today.DayOfWeek + 6) % 7;
        monday = today.AddDays(-daysDone);

        var week = new List<DailyChallengeData>();
        for (int i = 0; i < 7; i++)
        {
            week.Add(DailyChallengeData.LoadDailyChallengeData(monday.AddDays(i)));
        }
        return week;
    }
}
