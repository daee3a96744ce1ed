// Stand-in for the UnityEngine UI module (engine not here).
namespace UnityEngine.UI
{
    /// <summary>
    /// Unity's Image also has fillMethod, fillOrigin, preserveAspect and other members, and acts as
    /// an ILayoutElement; this stub lacks all of these.
    /// </summary>
    public class Image : MaskableGraphic
    {
        public enum Type
        {
            Simple,
            Sliced,
            Tiled,
            Filled
        }

        [SerializeField]
        private Sprite m_Sprite;

        [SerializeField]
        private Type m_Type = Type.Simple;

        [SerializeField]
        private float m_FillAmount = 1.0f;

        [System.NonSerialized]
        private Sprite _overrideSprite;

        public Sprite sprite
        {
            get { return m_Sprite; }
            set { m_Sprite = value; }
        }

        /// <summary>The sprite shown in place of sprite while set.</summary>
        public Sprite overrideSprite
        {
            get { return _overrideSprite != null ? _overrideSprite : m_Sprite; }
            set { _overrideSprite = value; }
        }

        public Type type
        {
            get { return m_Type; }
            set { m_Type = value; }
        }

        public float fillAmount
        {
            get { return m_FillAmount; }
            set { m_FillAmount = Mathf.Clamp01(value); }
        }
    }
}
