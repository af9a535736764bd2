// Stands in for UnityEngine.EventSystems: EventSystem (current, RaycastAll), AbstractEventData,
// BaseEventData, PointerEventData, RaycastResult and the pointer/drag handler interfaces.
// RaycastAll reports the enabled Graphics with raycastTarget whose hit area (UnityStandIn.UIHost.SetHitArea)
// contains the pointer and that no CanvasGroup with blocksRaycasts off covers; topmost (last created) first.
using System.Collections.Generic;
using UnityEngine.UI;

namespace UnityEngine.EventSystems
{
    public class EventSystem : UIBehaviour
    {
        internal static readonly List<EventSystem> s_StandInEnabled = new List<EventSystem>();

        /// <summary>
        /// Here the most recently enabled EventSystem, unlike Unity, which gives the first one
        /// enabled unless current has been set.
        /// </summary>
        public static EventSystem current => s_StandInEnabled.Count > 0 ? s_StandInEnabled[s_StandInEnabled.Count - 1] : null;

        protected override void OnEnable() { base.OnEnable(); s_StandInEnabled.Remove(this); s_StandInEnabled.Add(this); }
        protected override void OnDisable() { s_StandInEnabled.Remove(this); base.OnDisable(); }

        public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults)
        {
            raycastResults.Clear();
            List<Graphic> hits = new List<Graphic>();
            foreach (Graphic graphic in Graphic.s_StandInEnabled)
                if (graphic != null && graphic.raycastTarget && graphic.IsActive()
                    && UnityStandIn.UIHost.TryGetHitArea(graphic, out Rect area)
                    && area.Contains(new Vector3(eventData.position.x, eventData.position.y, 0f))
                    && graphic.StandInGroupsAllow(false))
                    hits.Add(graphic);
            hits.Sort((a, b) => b.m_StandInOrder.CompareTo(a.m_StandInOrder));
            foreach (Graphic graphic in hits)
                raycastResults.Add(new RaycastResult { gameObject = graphic.gameObject });
        }
    }

    public abstract class AbstractEventData { }

    public class BaseEventData : AbstractEventData
    {
        private readonly EventSystem m_EventSystem;
        public BaseEventData(EventSystem eventSystem) { m_EventSystem = eventSystem; }
    }

    public class PointerEventData : BaseEventData
    {
        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
        public Vector2 position { get; set; }
        public Vector2 delta { get; set; }
    }

    public struct RaycastResult
    {
        public GameObject gameObject { get; set; }
    }

    public interface IEventSystemHandler { }
    public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
    public interface IBeginDragHandler : IEventSystemHandler { void OnBeginDrag(PointerEventData eventData); }
    public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }
    public interface IEndDragHandler : IEventSystemHandler { void OnEndDrag(PointerEventData eventData); }
}
