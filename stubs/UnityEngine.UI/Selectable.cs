// Stands in for UnityEngine.UI.Selectable, Button (onClick) and InputField (text, onValueChanged).
// Enabled Selectables are kept so UnityStandIn.UIHost.Click can press a Button by object name.
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Selectable : UIBehaviour
    {
        internal static readonly List<Selectable> s_StandInEnabled = new List<Selectable>();

        public bool interactable { get; set; } = true;

        // As Unity: interactable itself and no enclosing CanvasGroup with interactable off.
        public virtual bool IsInteractable() => interactable && StandInGroupsAllow(true);

        protected override void OnEnable() { base.OnEnable(); if (!s_StandInEnabled.Contains(this)) s_StandInEnabled.Add(this); }
        protected override void OnDisable() { s_StandInEnabled.Remove(this); base.OnDisable(); }
    }

    public class Button : Selectable
    {
        [Serializable] public class ButtonClickedEvent : UnityEvent { }

        private ButtonClickedEvent m_OnClick = new ButtonClickedEvent();
        public ButtonClickedEvent onClick { get => m_OnClick; set => m_OnClick = value; }

        // What a tap on the button does: nothing unless it is active and interactable.
        internal bool StandInPress()
        {
            if (!IsActive() || !IsInteractable()) return false;
            m_OnClick.Invoke();
            return true;
        }
    }

    public class InputField : Selectable
    {
        [Serializable] public class OnChangeEvent : UnityEvent<string> { }

        private string m_Text = "";
        private OnChangeEvent m_OnValueChanged = new OnChangeEvent();
        public OnChangeEvent onValueChanged { get => m_OnValueChanged; set => m_OnValueChanged = value; }

        // Setting a different text raises onValueChanged, as typing does.
        public string text
        {
            get => m_Text;
            set
            {
                value = value ?? "";
                if (m_Text == value) return;
                m_Text = value;
                m_OnValueChanged.Invoke(m_Text);
            }
        }
    }
}
