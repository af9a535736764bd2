/*
 * Fits the panel's anchors to a screen rectangle and reapplies them only when that rectangle
 * changes. GetSafeArea yields the full screen size, Update compares it with the last one applied,
 * and ApplySafeArea turns pixels into 0–1 anchor fractions.
 */
using UnityEngine;

public class SetCanvasBounds: MonoBehaviour
{
    public RectTransform canvas;
    public RectTransform panel;
    /// <summary>
    /// Starts empty, so the first Update sees a change and applies anchors.
    /// </summary>
    private Rect lastSafeArea = new Rect(0, 0, 0, 0);

    [Header("Anchors")]
    public bool Top = true;
    public bool Bottom = true;

    private Rect GetSafeArea()
    {
        float x = 0;
        float y = 0;
        float width = Screen.width;
        float height = Screen.height;
        return new Rect(x, y, width, height);
    }

    void Start()
    {
    }

    void ApplySafeArea(Rect area)
    {
        Vector2 anchorMin = area.position;
        Vector2 anchorMax = area.position + area.size;

        // Example: area (0,0,1080,1920) on a 1080×1920 screen gives anchors (0,0) to (1,1).
        anchorMin.x /= Screen.width;
        anchorMin.y /= Screen.height;
        anchorMax.x /= Screen.width;
        anchorMax.y /= Screen.height;

        panel.anchorMin = anchorMin;
        panel.anchorMax = anchorMax;

        lastSafeArea = area;
    }

    void Update()
    {
        Rect area = GetSafeArea();
        if (area != lastSafeArea)
            ApplySafeArea(area);
    }
}
