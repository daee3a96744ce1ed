// Stand-in for the UnityEngine UI module (engine not here).
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    /// <summary>Holds its text and caret. No keyboard here.</summary>
    public class InputField : Selectable
    {
        [SerializeField]
        protected string m_Text = string.Empty;

        [System.NonSerialized]
        private int _caretPosition;

        public string text
        {
            get { return m_Text; }
            set
            {
                m_Text = value ?? string.Empty;
                _caretPosition = Mathf.Min(_caretPosition, m_Text.Length);
            }
        }

        public int caretPosition
        {
            get { return _caretPosition; }
            set { _caretPosition = Mathf.Clamp(value, 0, m_Text.Length); }
        }

        /// <summary>Makes the field the selection and puts the caret at the end.</summary>
        public void ActivateInputField()
        {
            if (!IsActive() || !IsInteractable())
            {
                return;
            }
            _caretPosition = m_Text.Length;
            EventSystem system = EventSystem.current;
            if (system != null && !system.alreadySelecting && system.currentSelectedGameObject != gameObject)
            {
                system.SetSelectedGameObject(gameObject);
            }
        }
    }
}
