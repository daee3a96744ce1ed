// Stand-in for the UnityEngine UI module's EventSystems (engine not here).
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    /// <summary>Keeps the UI selection and sends select/deselect events; no pointer raycasting (no renderer).</summary>
    public class EventSystem : UIBehaviour
    {
        private static readonly List<EventSystem> _eventSystems = new List<EventSystem>();

        [SerializeField]
        private GameObject m_FirstSelected;

        [SerializeField]
        private bool m_sendNavigationEvents = true;

        [System.NonSerialized]
        private GameObject _currentSelected;
        [System.NonSerialized]
        private bool _selectionGuard;
        [System.NonSerialized]
        private BaseEventData _dummyData;

        /// <summary>The first enabled event system; setting it moves a known one to the front.</summary>
        public static EventSystem current
        {
            get { return _eventSystems.Count > 0 ? _eventSystems[0] : null; }
            set
            {
                int index = _eventSystems.IndexOf(value);
                if (index > 0)
                {
                    _eventSystems.RemoveAt(index);
                    _eventSystems.Insert(0, value);
                }
                else if (index < 0)
                {
                    Debug.LogError("Failed setting EventSystem.current to unknown EventSystem " + value);
                }
            }
        }

        public bool sendNavigationEvents
        {
            get { return m_sendNavigationEvents; }
            set { m_sendNavigationEvents = value; }
        }

        public GameObject firstSelectedGameObject
        {
            get { return m_FirstSelected; }
            set { m_FirstSelected = value; }
        }

        public GameObject currentSelectedGameObject
        {
            get { return _currentSelected; }
        }

        public bool alreadySelecting
        {
            get { return _selectionGuard; }
        }

        private BaseEventData BaseEventDataCache
        {
            get { return _dummyData ??= new BaseEventData(this); }
        }

        public void SetSelectedGameObject(GameObject selected)
        {
            SetSelectedGameObject(selected, BaseEventDataCache);
        }

        /// <summary>Deselects the old object and selects the new one, sending both events.</summary>
        public void SetSelectedGameObject(GameObject selected, BaseEventData pointer)
        {
            if (_selectionGuard)
            {
                Debug.LogError("Attempting to select " + selected + " while already selecting an object.");
                return;
            }
            _selectionGuard = true;
            try
            {
                if (selected == _currentSelected)
                {
                    return;
                }
                ExecuteEvents.Execute(_currentSelected, pointer, ExecuteEvents.deselectHandler);
                _currentSelected = selected;
                ExecuteEvents.Execute(_currentSelected, pointer, ExecuteEvents.selectHandler);
            }
            finally
            {
                _selectionGuard = false;
            }
        }

        /// <summary>No pointer raycasts without a renderer: the pointer is over no UI object.</summary>
        public bool IsPointerOverGameObject()
        {
            return false;
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            _eventSystems.Add(this);
        }

        protected override void OnDisable()
        {
            _eventSystems.Remove(this);
            base.OnDisable();
        }

        /// <summary>No input module is here: nothing to process each frame.</summary>
        protected virtual void Update()
        {
        }
    }
}
