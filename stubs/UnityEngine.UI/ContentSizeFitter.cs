// Stands in for UnityEngine.UI.ContentSizeFitter (horizontal only, as the game uses it): with a fit
// mode other than Unconstrained, SetLayoutHorizontal sets the width of this RectTransform to span its
// active child RectTransforms (by local position and size, pivots taken as centred).
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class ContentSizeFitter : UIBehaviour
    {
        public enum FitMode { Unconstrained, MinSize, PreferredSize }

        public FitMode horizontalFit { get; set; } = FitMode.Unconstrained;

        public virtual void SetLayoutHorizontal()
        {
            RectTransform rect = transform as RectTransform;
            if (horizontalFit == FitMode.Unconstrained || rect == null) return;
            float min = float.MaxValue, max = float.MinValue;
            for (int i = 0; i < rect.childCount; i++)
            {
                if (!(rect.GetChild(i) is RectTransform child) || !child.gameObject.activeSelf) continue;
                float half = child.sizeDelta.x * 0.5f, x = child.localPosition.x;
                if (x - half < min) min = x - half;
                if (x + half > max) max = x + half;
            }
            Vector2 size = rect.sizeDelta;
            size.x = max >= min ? max - min : 0f;
            rect.sizeDelta = size;
        }
    }
}
