// Stand-in for the UnityEngine UI module (engine not here).
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    /// <summary>
    /// Unity's LayoutElement also has flexibleWidth, flexibleHeight and layoutPriority, which this
    /// stub lacks.
    /// </summary>
    public class LayoutElement : UIBehaviour
    {
        [SerializeField]
        private bool m_IgnoreLayout;

        [SerializeField]
        private float m_MinWidth = -1.0f;

        [SerializeField]
        private float m_MinHeight = -1.0f;

        [SerializeField]
        private float m_PreferredWidth = -1.0f;

        [SerializeField]
        private float m_PreferredHeight = -1.0f;

        public virtual bool ignoreLayout
        {
            get { return m_IgnoreLayout; }
            set { m_IgnoreLayout = value; }
        }

        public virtual float minWidth
        {
            get { return m_MinWidth; }
            set { m_MinWidth = value; }
        }

        public virtual float minHeight
        {
            get { return m_MinHeight; }
            set { m_MinHeight = value; }
        }

        public virtual float preferredWidth
        {
            get { return m_PreferredWidth; }
            set { m_PreferredWidth = value; }
        }

        public virtual float preferredHeight
        {
            get { return m_PreferredHeight; }
            set { m_PreferredHeight = value; }
        }
    }

    /// <summary>Layout is not run here: rebuild requests do nothing.</summary>
    public static class LayoutRebuilder
    {
        public static void ForceRebuildLayoutImmediate(RectTransform layoutRoot)
        {
        }

        public static void MarkLayoutForRebuild(RectTransform rect)
        {
        }
    }

    /// <summary>Keeps its settings and reports the sizes its children ask for; children are not moved.</summary>
    public abstract class LayoutGroup : UIBehaviour
    {
        [SerializeField]
        protected RectOffset m_Padding = new RectOffset();

        public RectOffset padding
        {
            get { return m_Padding; }
            set { m_Padding = value; }
        }

        public virtual float minWidth
        {
            get { return GetTotal(0, false); }
        }

        public virtual float preferredWidth
        {
            get { return GetTotal(0, true); }
        }

        public virtual float minHeight
        {
            get { return GetTotal(1, false); }
        }

        public virtual float preferredHeight
        {
            get { return GetTotal(1, true); }
        }

        /// <summary>The axis along which children are placed one after another, or -1 for none.</summary>
        protected abstract int StackAxis { get; }

        protected abstract float StackSpacing { get; }

        /// <summary>Padding plus the children's sizes: summed with spacing along the stack axis, the largest across it.</summary>
        private float GetTotal(int axis, bool preferred)
        {
            float total = 0.0f;
            int count = 0;
            foreach (Transform child in transform)
            {
                if (!child.gameObject.activeInHierarchy)
                {
                    continue;
                }
                // Sizes come only from a LayoutElement on the child, or else from its rect; Unity
                // instead asks every ILayoutElement on the child, such as an Image, a Text or a
                // nested layout group.
                LayoutElement element = child.GetComponent<LayoutElement>();
                if (element != null && element.ignoreLayout)
                {
                    continue;
                }
                float size = GetChildSize(child as RectTransform, element, axis, preferred);
                total = axis == StackAxis ? total + size : Mathf.Max(total, size);
                count++;
            }
            if (axis == StackAxis && count > 1)
            {
                total += StackSpacing * (count - 1);
            }
            return total + (axis == 0 ? m_Padding.horizontal : m_Padding.vertical);
        }

        private static float GetChildSize(RectTransform child, LayoutElement element, int axis, bool preferred)
        {
            float min = element == null ? -1.0f : axis == 0 ? element.minWidth : element.minHeight;
            float min0 = Mathf.Max(0.0f, min);
            if (!preferred)
            {
                return min0;
            }
            float pref = element == null ? -1.0f : axis == 0 ? element.preferredWidth : element.preferredHeight;
            if (pref < 0.0f && child != null)
            {
                pref = axis == 0 ? child.rect.width : child.rect.height;
            }
            return Mathf.Max(min0, pref);
        }
    }

    public abstract class HorizontalOrVerticalLayoutGroup : LayoutGroup
    {
        [SerializeField]
        protected float m_Spacing;

        public float spacing
        {
            get { return m_Spacing; }
            set { m_Spacing = value; }
        }

        protected override float StackSpacing
        {
            get { return m_Spacing; }
        }
    }

    public class HorizontalLayoutGroup : HorizontalOrVerticalLayoutGroup
    {
        protected override int StackAxis
        {
            get { return 0; }
        }
    }

    public class VerticalLayoutGroup : HorizontalOrVerticalLayoutGroup
    {
        protected override int StackAxis
        {
            get { return 1; }
        }
    }

    /// <summary>
    /// Unity's GridLayoutGroup sizes itself from cellSize, spacing and its constraint; this stub
    /// has none of those and, with no stack axis, reports the largest child on each axis plus
    /// padding.
    /// </summary>
    public class GridLayoutGroup : LayoutGroup
    {
        protected override int StackAxis
        {
            get { return -1; }
        }

        protected override float StackSpacing
        {
            get { return 0.0f; }
        }
    }
}
