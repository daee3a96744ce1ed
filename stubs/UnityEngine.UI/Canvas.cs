// Stand-in for the UnityEngine UI module (engine not here).
namespace UnityEngine
{
    /// <summary>Keeps its settings; nothing is drawn.</summary>
    public sealed class Canvas : Behaviour
    {
        /// <summary>
        /// Unity's Canvas also has renderMode, scaleFactor and other settings that this stub lacks.
        /// </summary>
        public Camera worldCamera { get; set; }

        public int sortingOrder { get; set; }

        public bool overrideSorting { get; set; }

        /// <summary>No layout or mesh to bring up to date.</summary>
        public static void ForceUpdateCanvases()
        {
        }
    }

    public sealed class CanvasGroup : Behaviour
    {
        [SerializeField]
        private float m_Alpha = 1.0f;

        [SerializeField]
        private bool m_Interactable = true;

        [SerializeField]
        private bool m_BlocksRaycasts = true;

        [SerializeField]
        private bool m_IgnoreParentGroups;

        public float alpha
        {
            get { return m_Alpha; }
            set { m_Alpha = Mathf.Clamp01(value); }
        }

        public bool interactable
        {
            get { return m_Interactable; }
            set { m_Interactable = value; }
        }

        public bool blocksRaycasts
        {
            get { return m_BlocksRaycasts; }
            set { m_BlocksRaycasts = value; }
        }

        public bool ignoreParentGroups
        {
            get { return m_IgnoreParentGroups; }
            set { m_IgnoreParentGroups = value; }
        }
    }
}
