/*
 * The calendar panel of the daily challenge canvas (DailyChallengePanel.CalendarRoot). It stands
 * on the same object as the CalendarController, which holds the calendar itself: this side fills
 * it and keeps it closed on Initialise, opens it with a pop-in on Open, closes it from its close
 * button, and hands the week's stars to the progression board.
 */
using System.Collections.Generic;
using UnityEngine;

public class CalendarRoot : MonoBehaviour
{
    private CalendarController m_controller;

    public void Initialise(Player player)
    {
        GetController().Refresh();
        gameObject.SetActive(false);
    }

    public void Open()
    {
        gameObject.SetActive(true);
        GetController().Refresh();

        TweenScale.AddTween(gameObject, Vector3.zero, Vector3.one, 0.2f, TweenTools.GetBumpFrames()).UnscaledTime = true;
    }

    public void Close()
    {
        gameObject.SetActive(false);
    }

    public List<int> GetWeekProgression(out int daysDone)
    {
        return GetController().GetWeekProgression(out daysDone);
    }

    private CalendarController GetController()
    {
        if (m_controller == null)
            m_controller = GetComponent<CalendarController>();
        return m_controller;
    }
}
