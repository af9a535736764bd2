// Stands in for UnityEngine.UI.Graphic, MaskableGraphic, Text and Image: they hold their state
// (colour, text, sprite, font sizes); nothing is drawn. Enabled Graphics are kept in creation
// order so EventSystem.RaycastAll can report them.
using System;
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public abstract class Graphic : UIBehaviour
    {
        internal static readonly List<Graphic> s_StandInEnabled = new List<Graphic>();
        private static long s_StandInCreated;
        [NonSerialized] internal long m_StandInOrder = ++s_StandInCreated;
        internal Rect? m_StandInHitArea; // set by UIHost.SetHitArea; copied by Instantiate like the rest of the Graphic

        public Color color { get; set; } = Color.white;
        public bool raycastTarget { get; set; } = true;
        public RectTransform rectTransform => transform as RectTransform;

        protected override void OnEnable() { base.OnEnable(); if (!s_StandInEnabled.Contains(this)) s_StandInEnabled.Add(this); }
        protected override void OnDisable() { s_StandInEnabled.Remove(this); base.OnDisable(); }
    }

    public abstract class MaskableGraphic : Graphic { }

    public class Text : MaskableGraphic
    {
        private string m_Text = "";
        public virtual string text { get => m_Text; set => m_Text = value ?? ""; }
        public int fontSize { get; set; } = 14;
        public TextAnchor alignment { get; set; } = TextAnchor.UpperLeft;
        public int resizeTextMinSize { get; set; } = 10;
        public int resizeTextMaxSize { get; set; } = 40;
    }

    public class Image : MaskableGraphic
    {
        public Sprite sprite { get; set; }
    }
}
