// Stand-in for Unity's UnityEngine.UI.Dropdown, Slider, Scrollbar and ScrollRect: values, clamping, captions and events (no pop-up list).
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Dropdown : Selectable, IPointerClickHandler
    {
        [Serializable]
        public class OptionData
        {
            [SerializeField] string m_Text;
            [SerializeField] Sprite m_Image;
            public OptionData() { }
            public OptionData(string text) { m_Text = text; }
            public OptionData(Sprite image) { m_Image = image; }
            public OptionData(string text, Sprite image) { m_Text = text; m_Image = image; }
            public string text { get => m_Text; set => m_Text = value; }
            public Sprite image { get => m_Image; set => m_Image = value; }
        }
        [Serializable] public class DropdownEvent : UnityEvent<int> { }

        [SerializeField] RectTransform m_Template;
        [SerializeField] Text m_CaptionText;
        [SerializeField] int m_Value;
        [SerializeField] List<OptionData> m_Options = new List<OptionData>();
        [SerializeField] DropdownEvent m_OnValueChanged = new DropdownEvent();

        public RectTransform template { get => m_Template; set => m_Template = value; }
        public Text captionText { get => m_CaptionText; set { m_CaptionText = value; RefreshShownValue(); } }
        public List<OptionData> options { get => m_Options; set { m_Options = value; RefreshShownValue(); } }
        public DropdownEvent onValueChanged { get => m_OnValueChanged; set => m_OnValueChanged = value; }
        public int value { get => m_Value; set => Set(value, true); }

        void Set(int v, bool sendCallback)
        {
            if (v == m_Value || m_Options.Count == 0) return;
            m_Value = Mathf.Clamp(v, 0, m_Options.Count - 1);
            RefreshShownValue();
            if (sendCallback) m_OnValueChanged.Invoke(m_Value);
        }

        protected override void Awake() { base.Awake(); if (m_Template != null) m_Template.gameObject.SetActive(false); }
        protected override void Start() { base.Start(); RefreshShownValue(); }

        public void RefreshShownValue()
        {
            var data = m_Options.Count > 0 ? m_Options[Mathf.Clamp(m_Value, 0, m_Options.Count - 1)] : new OptionData();
            // Only the caption text is updated; Unity's RefreshShownValue also sets the caption
            // image from the option's sprite, and this stub has no caption image field.
            if (m_CaptionText != null) m_CaptionText.text = data.text ?? "";
        }

        public void AddOptions(List<OptionData> options) { m_Options.AddRange(options); RefreshShownValue(); }
        public void AddOptions(List<string> options) { foreach (var s in options) m_Options.Add(new OptionData(s)); RefreshShownValue(); }
        public void AddOptions(List<Sprite> options) { foreach (var s in options) m_Options.Add(new OptionData(s)); RefreshShownValue(); }
        public void ClearOptions() { m_Options.Clear(); m_Value = 0; RefreshShownValue(); }

        // The pop-up list is not built; choices are made with the input stand-in's `select`.
        public void Show() { }
        public void Hide() { }
        public virtual void OnPointerClick(PointerEventData eventData) => Show();
    }

    public class Slider : Selectable
    {
        [Serializable] public class SliderEvent : UnityEvent<float> { }
        [SerializeField] float m_MinValue;
        [SerializeField] float m_MaxValue = 1;
        [SerializeField] bool m_WholeNumbers;
        [SerializeField] protected float m_Value;
        [SerializeField] SliderEvent m_OnValueChanged = new SliderEvent();

        public SliderEvent onValueChanged { get => m_OnValueChanged; set => m_OnValueChanged = value; }
        public float minValue { get => m_MinValue; set { m_MinValue = value; Set(m_Value, true); } }
        public float maxValue { get => m_MaxValue; set { m_MaxValue = value; Set(m_Value, true); } }
        public bool wholeNumbers { get => m_WholeNumbers; set { m_WholeNumbers = value; Set(m_Value, true); } }
        public virtual float value { get => m_WholeNumbers ? Mathf.Round(m_Value) : m_Value; set => Set(value, true); }

        protected virtual void Set(float input, bool sendCallback)
        {
            float v = Mathf.Clamp(input, m_MinValue, m_MaxValue);
            if (m_WholeNumbers) v = Mathf.Round(v);
            if (m_Value == v) return;
            // Only the stored value changes; Unity's Slider also moves its fill and handle rects
            // here, and this stub has neither.
            m_Value = v;
            if (sendCallback) m_OnValueChanged.Invoke(v);
        }
    }

    public class Scrollbar : Selectable
    {
        [Serializable] public class ScrollEvent : UnityEvent<float> { }
        [SerializeField] float m_Value;
        [SerializeField] float m_Size = 0.2f;
        [SerializeField] ScrollEvent m_OnValueChanged = new ScrollEvent();

        public ScrollEvent onValueChanged { get => m_OnValueChanged; set => m_OnValueChanged = value; }
        public float size { get => m_Size; set => m_Size = Mathf.Clamp01(value); }
        public float value
        {
            get => m_Value;
            // No step snapping or handle is kept; Unity's Scrollbar also rounds the value to
            // numberOfSteps and moves its handle rect.
            set { float v = Mathf.Clamp01(value); if (v == m_Value) return; m_Value = v; m_OnValueChanged.Invoke(v); }
        }
    }

    // normalizedPosition moves the content inside the viewport as Unity does (0 = bottom/left, 1 = top/right).
    public class ScrollRect : UIBehaviour
    {
        [Serializable] public class ScrollRectEvent : UnityEvent<Vector2> { }
        /// <summary>
        /// Content moves only through the normalized-position setters, with no dragging, scroll
        /// wheel, inertia or elastic movement, all of which Unity's ScrollRect handles through its
        /// drag and scroll events and its movement type.
        /// </summary>
        [SerializeField] RectTransform m_Content;
        [SerializeField] RectTransform m_Viewport;
        [SerializeField] bool m_Horizontal = true;
        [SerializeField] bool m_Vertical = true;
        /// <summary>
        /// The scrollbars are only stored and are neither updated nor listened to, while Unity's
        /// ScrollRect keeps their values in step with the content and scrolls when they change.
        /// </summary>
        [SerializeField] Scrollbar m_HorizontalScrollbar;
        [SerializeField] Scrollbar m_VerticalScrollbar;
        [SerializeField] ScrollRectEvent m_OnValueChanged = new ScrollRectEvent();

        public RectTransform content { get => m_Content; set => m_Content = value; }
        public RectTransform viewport { get => m_Viewport; set => m_Viewport = value; }
        public bool horizontal { get => m_Horizontal; set => m_Horizontal = value; }
        public bool vertical { get => m_Vertical; set => m_Vertical = value; }
        public Scrollbar horizontalScrollbar { get => m_HorizontalScrollbar; set => m_HorizontalScrollbar = value; }
        public Scrollbar verticalScrollbar { get => m_VerticalScrollbar; set => m_VerticalScrollbar = value; }
        public ScrollRectEvent onValueChanged { get => m_OnValueChanged; set => m_OnValueChanged = value; }

        public Vector2 normalizedPosition
        {
            get => new Vector2(horizontalNormalizedPosition, verticalNormalizedPosition);
            set { SetNormalized(value.x, 0); SetNormalized(value.y, 1); }
        }
        public float horizontalNormalizedPosition { get => GetNormalized(0); set => SetNormalized(value, 0); }
        public float verticalNormalizedPosition { get => GetNormalized(1); set => SetNormalized(value, 1); }

        RectTransform ViewRect => m_Viewport != null ? m_Viewport : transform as RectTransform;

        // Content bounds in the view's space (content assumed a child of the view, unscaled).
        bool Bounds(int axis, out float viewMin, out float viewSize, out float contentMin, out float contentSize)
        {
            viewMin = viewSize = contentMin = contentSize = 0;
            var view = ViewRect;
            if (m_Content == null || view == null) return false;
            float offset = 0;
            for (Transform t = m_Content; t != null && t != view; t = t.parent) offset += axis == 0 ? t.localPosition.x : t.localPosition.y;
            Rect v = view.rect, c = m_Content.rect;
            viewMin = axis == 0 ? v.xMin : v.yMin; viewSize = axis == 0 ? v.width : v.height;
            contentMin = (axis == 0 ? c.xMin : c.yMin) + offset; contentSize = axis == 0 ? c.width : c.height;
            return true;
        }

        float GetNormalized(int axis)
        {
            if (!Bounds(axis, out var viewMin, out var viewSize, out var contentMin, out var contentSize)) return 0;
            float hidden = contentSize - viewSize;
            if (hidden <= 0.001f) return viewMin > contentMin + 0.001f ? 1 : 0;
            return (viewMin - contentMin) / hidden;
        }

        void SetNormalized(float value, int axis)
        {
            if (!Bounds(axis, out var viewMin, out var viewSize, out var contentMin, out var contentSize)) return;
            float hidden = contentSize - viewSize;
            float shift = viewMin - value * hidden - contentMin;
            if (Mathf.Abs(shift) <= 0.001f) return;
            m_Content.anchoredPosition += axis == 0 ? new Vector2(shift, 0) : new Vector2(0, shift);
            // The event fires at once from the setter, while Unity's ScrollRect raises
            // onValueChanged during LateUpdate after the content has moved.
            m_OnValueChanged.Invoke(normalizedPosition);
        }
    }
}
