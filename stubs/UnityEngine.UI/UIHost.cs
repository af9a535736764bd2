// The stand-in's own UI hooks for the host and tests (no Unity counterpart): which UI objects count
// as under the pointer (hit areas, read by EventSystem.RaycastAll), pressing a Button by object
// name (and, among several of one name, by rank), and clearing all UI state between runs.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityStandIn
{
    public static class UIHost
    {
        // That object's Graphics (with raycastTarget) count as under the pointer inside screenRect (pixels).
        public static void SetHitArea(GameObject go, Rect screenRect)
        {
            foreach (Component c in go.m_Components)
                if (c is Graphic graphic)
                    graphic.m_StandInHitArea = screenRect;
        }

        internal static bool TryGetHitArea(Graphic graphic, out Rect area)
        {
            area = graphic.m_StandInHitArea ?? default;
            return graphic.m_StandInHitArea.HasValue;
        }

        // Presses the Button on an active object of that name, as a tap would: only when the button is
        // enabled and interactable and no enclosing CanvasGroup blocks it (interactable or blocksRaycasts
        // off). Among several, the most recently enabled one. Returns whether a button was pressed.
        public static bool Click(string objectName)
        {
            Selectable[] live = Selectable.s_StandInEnabled.ToArray();
            for (int i = live.Length - 1; i >= 0; i--)
                if (live[i] is Button button && button != null && button.gameObject.name == objectName
                    && button.StandInGroupsAllow(false) && button.StandInPress())
                    return true;
            return false;
        }

        // Presses the Button on the n-th (from 1, in the order they were made) active object of that name,
        // as Click does; for the copies of one template, which all bear one name.
        public static bool Click(string objectName, int n)
        {
            foreach (Button button in Lifecycle.LiveObjects<Button>(false))
                if (button.gameObject.name == objectName && --n == 0)
                    return button.StandInGroupsAllow(false) && button.StandInPress();
            return false;
        }

        public static void Reset()
        {
            Graphic.s_StandInEnabled.Clear();
            Selectable.s_StandInEnabled.Clear();
            EventSystem.s_StandInEnabled.Clear();
        }
    }
}
