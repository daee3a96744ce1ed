// Stand-in for the UnityEngine UI module's EventSystems (engine not here).
namespace UnityEngine.EventSystems
{
    public enum MoveDirection
    {
        Left,
        Up,
        Right,
        Down,
        None
    }

    public class BaseEventData
    {
        private readonly EventSystem _eventSystem;

        public BaseEventData(EventSystem eventSystem)
        {
            _eventSystem = eventSystem;
        }

        /// <summary>Reads and sets the selection of the event system the data was made for.</summary>
        public GameObject selectedObject
        {
            // With no event system this reads null and setting is ignored, where Unity's
            // BaseEventData throws NullReferenceException.
            get { return _eventSystem != null ? _eventSystem.currentSelectedGameObject : null; }
            set
            {
                if (_eventSystem != null)
                {
                    _eventSystem.SetSelectedGameObject(value, this);
                }
            }
        }
    }

    public class AxisEventData : BaseEventData
    {
        public AxisEventData(EventSystem eventSystem) : base(eventSystem)
        {
            moveDir = MoveDirection.None;
        }

        public MoveDirection moveDir { get; set; }
    }

    public class PointerEventData : BaseEventData
    {
        public enum InputButton
        {
            Left = 0,
            Right = 1,
            Middle = 2
        }

        public PointerEventData(EventSystem eventSystem) : base(eventSystem)
        {
            button = InputButton.Left;
        }

        public GameObject pointerDrag { get; set; }

        public int clickCount { get; set; }

        public InputButton button { get; set; }
    }
}
