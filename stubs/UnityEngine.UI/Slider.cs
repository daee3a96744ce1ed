// Stand-in for the UnityEngine UI module (engine not here).
using System;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    /// <summary>A value kept within min and max; raises onValueChanged on change and sizes its fill rect by it.</summary>
    public class Slider : Selectable
    {
        public enum Direction
        {
            LeftToRight,
            RightToLeft,
            BottomToTop,
            TopToBottom
        }

        [Serializable]
        public class SliderEvent : UnityEvent<float>
        {
        }

        [SerializeField]
        private RectTransform m_FillRect;

        [SerializeField]
        private RectTransform m_HandleRect;

        [SerializeField]
        private Direction m_Direction = Direction.LeftToRight;

        [SerializeField]
        private float m_MinValue;

        [SerializeField]
        private float m_MaxValue = 1.0f;

        [SerializeField]
        private bool m_WholeNumbers;

        [SerializeField]
        protected float m_Value;

        [SerializeField]
        private SliderEvent m_OnValueChanged = new SliderEvent();

        public SliderEvent onValueChanged
        {
            get { return m_OnValueChanged; }
            set { m_OnValueChanged = value; }
        }

        public float maxValue
        {
            get { return m_MaxValue; }
            set
            {
                m_MaxValue = value;
                Set(m_Value, true);
                UpdateVisuals();
            }
        }

        public virtual float value
        {
            get { return m_WholeNumbers ? Mathf.Round(m_Value) : m_Value; }
            set { Set(value, true); }
        }

        private float NormalizedValue
        {
            get
            {
                if (Mathf.Approximately(m_MinValue, m_MaxValue))
                {
                    return 0.0f;
                }
                return Mathf.InverseLerp(m_MinValue, m_MaxValue, value);
            }
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            Set(m_Value, false);
            UpdateVisuals();
        }

        private float ClampValue(float input)
        {
            float clamped = Mathf.Clamp(input, m_MinValue, m_MaxValue);
            return m_WholeNumbers ? Mathf.Round(clamped) : clamped;
        }

        private void Set(float input, bool sendCallback)
        {
            float newValue = ClampValue(input);
            if (m_Value == newValue)
            {
                return;
            }
            m_Value = newValue;
            UpdateVisuals();
            if (sendCallback)
            {
                m_OnValueChanged.Invoke(newValue);
            }
        }

        /// <summary>Sets the fill's anchors (or a filled image's amount) and the handle's anchors from the normalized value.</summary>
        private void UpdateVisuals()
        {
            // This stub moves the fill and the handle whenever their rects are set. Unity moves
            // each of them only when its rect's parent is a RectTransform.
            bool horizontal = m_Direction == Direction.LeftToRight || m_Direction == Direction.RightToLeft;
            bool reverse = m_Direction == Direction.RightToLeft || m_Direction == Direction.TopToBottom;
            float n = NormalizedValue;
            if (m_FillRect != null)
            {
                Image fillImage = m_FillRect.GetComponent<Image>();
                Vector2 anchorMin = Vector2.zero;
                Vector2 anchorMax = Vector2.one;
                if (fillImage != null && fillImage.type == Image.Type.Filled)
                {
                    fillImage.fillAmount = n;
                }
                else if (horizontal)
                {
                    if (reverse)
                    {
                        anchorMin.x = 1.0f - n;
                    }
                    else
                    {
                        anchorMax.x = n;
                    }
                }
                else if (reverse)
                {
                    anchorMin.y = 1.0f - n;
                }
                else
                {
                    anchorMax.y = n;
                }
                m_FillRect.anchorMin = anchorMin;
                m_FillRect.anchorMax = anchorMax;
            }
            if (m_HandleRect != null)
            {
                Vector2 anchorMin = Vector2.zero;
                Vector2 anchorMax = Vector2.one;
                float at = reverse ? 1.0f - n : n;
                if (horizontal)
                {
                    anchorMin.x = anchorMax.x = at;
                }
                else
                {
                    anchorMin.y = anchorMax.y = at;
                }
                m_HandleRect.anchorMin = anchorMin;
                m_HandleRect.anchorMax = anchorMax;
            }
        }
    }
}
