/*
 * Holds one calendar day's texts and success markers, and forwards a click with the day's text to
 * the shared calendar controller.
 */
using UnityEngine;
using UnityEngine.UI;

public class CalendarDateItem : MonoBehaviour
{
    public Text LabelText;
    public Text ScoreText;
    public GameObject SuccessRoot;
    public GameObject BigSuccessRoot;
    public void OnDateItemClick()
    {
        CalendarController._calendarInstance.OnDateItemClick(gameObject.GetComponentInChildren<Text>().text);
    }
}
