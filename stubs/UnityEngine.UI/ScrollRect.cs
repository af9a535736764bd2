// Stands in for UnityEngine.UI.ScrollRect: a drag moves `content` with the pointer; after the drag,
// with inertia on, the content keeps its velocity, slowing down each frame (unscaled time), until
// StopMovement. No viewport clamping or elasticity.
using System;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class ScrollRect : UIBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        private const float DecelerationRate = 0.135f; // share of the velocity left after one second

        public RectTransform content { get; set; }
        public bool inertia { get; set; } = true;

        [NonSerialized] private bool m_Dragging;
        [NonSerialized] private Vector2 m_PointerStart;
        [NonSerialized] private Vector3 m_ContentStart;
        [NonSerialized] private Vector3 m_PrevContentPosition;
        [NonSerialized] private Vector3 m_Velocity;

        public virtual void OnBeginDrag(PointerEventData eventData)
        {
            if (!IsActive() || content == null) return;
            m_Dragging = true;
            m_Velocity = Vector3.zero;
            m_PointerStart = eventData.position;
            m_ContentStart = m_PrevContentPosition = content.localPosition;
        }

        public virtual void OnDrag(PointerEventData eventData)
        {
            if (!m_Dragging || !IsActive() || content == null) return;
            Vector2 p = eventData.position;
            content.localPosition = new Vector3(m_ContentStart.x + p.x - m_PointerStart.x, m_ContentStart.y + p.y - m_PointerStart.y, m_ContentStart.z);
        }

        public virtual void OnEndDrag(PointerEventData eventData) => m_Dragging = false;

        public virtual void StopMovement() => m_Velocity = Vector3.zero;

        protected override void OnDisable() { m_Dragging = false; m_Velocity = Vector3.zero; base.OnDisable(); }

        protected virtual void LateUpdate()
        {
            if (content == null) return;
            float dt = Time.unscaledDeltaTime;
            if (dt <= 0f) return;
            // The drag velocity here is the raw movement of the last frame; Unity blends toward it
            // by ten times the frame time.
            if (m_Dragging)
                m_Velocity = (content.localPosition - m_PrevContentPosition) / dt;
            else if (!inertia)
                m_Velocity = Vector3.zero;
            else if (m_Velocity.magnitude > 0f)
            {
                m_Velocity = m_Velocity * MathF.Pow(DecelerationRate, dt);
                // Stops when the whole velocity drops below 1; Unity zeroes each axis on its own
                // once that axis is below 1.
                if (m_Velocity.magnitude < 1f) m_Velocity = Vector3.zero;
                content.localPosition = content.localPosition + m_Velocity * dt;
            }
            m_PrevContentPosition = content.localPosition;
        }
    }
}
