// Stand-in for the UnityEngine UI module (engine not here).
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    /// <summary>A value from 0 to 1; raises onValueChanged on change.</summary>
    public class Scrollbar : Selectable
    {
        [Serializable]
        public class ScrollEvent : UnityEvent<float>
        {
        }

        /// <summary>
        /// Unity's Scrollbar also has size, numberOfSteps and direction, which this stub lacks, so
        /// the value here is never rounded to steps.
        /// </summary>
        [SerializeField]
        private float m_Value;

        [SerializeField]
        private ScrollEvent m_OnValueChanged = new ScrollEvent();

        public ScrollEvent onValueChanged
        {
            get { return m_OnValueChanged; }
            set { m_OnValueChanged = value; }
        }

        public float value
        {
            get { return m_Value; }
            set { Set(value, true); }
        }

        /// <summary>
        /// In Unity, SetValueWithoutNotify is public and virtual; here it is internal and not
        /// virtual.
        /// </summary>
        internal void SetValueWithoutNotify(float input)
        {
            Set(input, false);
        }

        private void Set(float input, bool sendCallback)
        {
            float newValue = Mathf.Clamp01(input);
            if (m_Value == newValue)
            {
                return;
            }
            m_Value = newValue;
            if (sendCallback)
            {
                m_OnValueChanged.Invoke(newValue);
            }
        }
    }

    /// <summary>Moves its content within its viewport by normalized position; its scrollbars drive and follow it.</summary>
    public class ScrollRect : UIBehaviour
    {
        /// <summary>
        /// Unlike Unity's ScrollRect, this stub implements no drag or scroll-wheel handlers and has
        /// no horizontal or vertical flags, movementType, inertia or onValueChanged, so the content
        /// moves only when a normalized position is set and nothing pulls it back within bounds.
        /// </summary>
        [SerializeField]
        private RectTransform m_Content;

        [SerializeField]
        private RectTransform m_Viewport;

        [SerializeField]
        private Scrollbar m_HorizontalScrollbar;

        [SerializeField]
        private Scrollbar m_VerticalScrollbar;

        public RectTransform content
        {
            get { return m_Content; }
            set { m_Content = value; }
        }

        public RectTransform viewport
        {
            get { return m_Viewport; }
            set { m_Viewport = value; }
        }

        public Scrollbar verticalScrollbar
        {
            get { return m_VerticalScrollbar; }
            set
            {
                if (m_VerticalScrollbar != null)
                {
                    m_VerticalScrollbar.onValueChanged.RemoveListener(SetVerticalNormalizedPosition);
                }
                m_VerticalScrollbar = value;
                if (m_VerticalScrollbar != null && isActiveAndEnabled)
                {
                    m_VerticalScrollbar.onValueChanged.AddListener(SetVerticalNormalizedPosition);
                }
            }
        }

        /// <summary>0 shows the content's left end, 1 its right end.</summary>
        public float horizontalNormalizedPosition
        {
            get { return GetNormalizedPosition(0); }
            set { SetNormalizedPosition(value, 0); }
        }

        /// <summary>0 shows the content's bottom, 1 its top.</summary>
        public float verticalNormalizedPosition
        {
            get { return GetNormalizedPosition(1); }
            set { SetNormalizedPosition(value, 1); }
        }

        private RectTransform ViewRect
        {
            get { return m_Viewport != null ? m_Viewport : (RectTransform)transform; }
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            if (m_HorizontalScrollbar != null)
            {
                m_HorizontalScrollbar.onValueChanged.AddListener(SetHorizontalNormalizedPosition);
            }
            if (m_VerticalScrollbar != null)
            {
                m_VerticalScrollbar.onValueChanged.AddListener(SetVerticalNormalizedPosition);
            }
        }

        protected override void OnDisable()
        {
            if (m_HorizontalScrollbar != null)
            {
                m_HorizontalScrollbar.onValueChanged.RemoveListener(SetHorizontalNormalizedPosition);
            }
            if (m_VerticalScrollbar != null)
            {
                m_VerticalScrollbar.onValueChanged.RemoveListener(SetVerticalNormalizedPosition);
            }
            base.OnDisable();
        }

        private void SetHorizontalNormalizedPosition(float value)
        {
            SetNormalizedPosition(value, 0);
        }

        private void SetVerticalNormalizedPosition(float value)
        {
            SetNormalizedPosition(value, 1);
        }

        /// <summary>The content's min corner and size on the axis, in the view's local space.</summary>
        private void GetContentBounds(int axis, out float min, out float size)
        {
            RectTransform view = ViewRect;
            Rect rect = m_Content.rect;
            Vector3 a = view.InverseTransformPoint(m_Content.TransformPoint(new Vector3(rect.xMin, rect.yMin, 0.0f)));
            Vector3 b = view.InverseTransformPoint(m_Content.TransformPoint(new Vector3(rect.xMax, rect.yMax, 0.0f)));
            min = axis == 0 ? Mathf.Min(a.x, b.x) : Mathf.Min(a.y, b.y);
            size = axis == 0 ? Mathf.Abs(b.x - a.x) : Mathf.Abs(b.y - a.y);
        }

        private float GetNormalizedPosition(int axis)
        {
            if (m_Content == null)
            {
                return 0.0f;
            }
            Rect view = ViewRect.rect;
            float viewMin = axis == 0 ? view.xMin : view.yMin;
            float viewSize = axis == 0 ? view.width : view.height;
            GetContentBounds(axis, out float contentMin, out float contentSize);
            if (contentSize <= viewSize)
            {
                return viewMin > contentMin ? 1.0f : 0.0f;
            }
            return (viewMin - contentMin) / (contentSize - viewSize);
        }

        /// <summary>Moves the content so the view shows the given fraction of its hidden length.</summary>
        private void SetNormalizedPosition(float value, int axis)
        {
            if (m_Content == null)
            {
                return;
            }
            Rect view = ViewRect.rect;
            float viewMin = axis == 0 ? view.xMin : view.yMin;
            float viewSize = axis == 0 ? view.width : view.height;
            GetContentBounds(axis, out float contentMin, out float contentSize);
            float hiddenLength = contentSize - viewSize;
            float offset = viewMin - value * hiddenLength - contentMin;
            Vector2 position = m_Content.anchoredPosition;
            if (axis == 0)
            {
                position.x += offset;
            }
            else
            {
                position.y += offset;
            }
            if (Mathf.Abs(offset) > 0.001f)
            {
                m_Content.anchoredPosition = position;
            }
            // Unity's ScrollRect brings its scrollbars up to date in LateUpdate; this stub sets
            // the bar at once, without raising the bar's event.
            Scrollbar bar = axis == 0 ? m_HorizontalScrollbar : m_VerticalScrollbar;
            if (bar != null)
            {
                bar.SetValueWithoutNotify(GetNormalizedPosition(axis));
            }
        }
    }
}
