/*
 * Shows a promotion's visual and a countdown to its end, opens the promo popup on click, and
 * destroys itself and the countdown text once the end passes; FillInformation sets the end date.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class CosmoPromoViewButton : MonoBehaviour
{
    public CosmoPromoPopup popup;
    public Text promoChrono;

    public Image ItemVisual;

    DateTime m_endDate;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    public void FillInformation(Promotion promo, DateTime endDate)
    {
        ItemVisual.sprite = promo.Visual;
        m_endDate = endDate;
    }

    public void SetEnable(bool active)
    {
        this.gameObject.SetActive(active);
        promoChrono.gameObject.SetActive(active);
    }

    public void OnClic()
    {
        popup.Open();
    }

    public void Update()
    {
        TimeSpan remaining = (m_endDate - DateTime.Now);
        // Days fold into the hour field, so 1 day 2 h 5 min 9 s shows as 26:05 with 09 in smaller
        // text.
        promoChrono.text = string.Format("{0:D2}:{1:D2} <size=40>{2:D2}</size>", remaining.Hours + (remaining.Days * 24), remaining.Minutes, remaining.Seconds);
        if (remaining < TimeSpan.Zero)
        {
            Destroy(this.gameObject);
            Destroy(promoChrono.gameObject);
        }
    }
}
