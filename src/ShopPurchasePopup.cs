/*
 * Shows a purchase-in-progress label, read once from save data, followed by an animated row of
 * dots.
 */
using UnityEngine;
using System.Text;
using UnityEngine.UI;

public class ShopPurchasePopup : MonoBehaviour
{
    public Text PointText;
    public Text BuyText;
    public int m_pointCount = 0;
    public float m_timer = 0;

    void Awake()
    {
        BuyText.text = !string.IsNullOrEmpty(LocalSaveData.instance.PurchaseString) ? LocalSaveData.instance.PurchaseString : "PURCHASSING";
        // Cleared after reading, so a later popup falls back to the default label.
        LocalSaveData.instance.PurchaseString = string.Empty;
    }

    // Update is called once per frame
    void Update ()
    {
        m_timer -= Time.deltaTime;
        if (m_timer < 0)
        {
            m_timer = 0.35f;
            // The dots grow from 1 to 5 and then reset to 0, one step every 0.35 s: at count 5,
            // (5+1)%6 gives 0 and an empty string.
            m_pointCount = (m_pointCount + 1) % 6;
            StringBuilder builder = new StringBuilder();
            for (int i = 0; i < m_pointCount; ++i)
                builder.Append(".");
            PointText.text = builder.ToString();
        }
    }
}
