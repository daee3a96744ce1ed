/*
 * Gives a UI Selectable four explicit neighbours and lets selection pass over ones that cannot
 * take it. TrySelectObject selects this object when it is interactable and active. Otherwise it
 * hands the request to the neighbour in this frame's pressed direction, or with skipInputs to the
 * first linked neighbour, which repeats the same test. Clicking a non-interactable button forwards
 * selection in the same way.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Rewired;

public class UiInputSelectable : MonoBehaviour
{
    private Selectable m_Selectable;
    /// <summary>
    /// Links are one-way: setting A's right neighbour to B does not make A the left neighbour of B.
    /// </summary>
    [SerializeField] private UiInputSelectable _selectableOnLeft = null;
    [SerializeField] private UiInputSelectable _selectableOnRight = null;
    [SerializeField] private UiInputSelectable _selectableOnUp = null;
    [SerializeField] private UiInputSelectable _selectableOnDown = null;

    private Player _player;
    private bool _isForwardingSelection;

    public Selectable Selectable
    {
        get
        {
            return m_Selectable;
        }
    }


    private void Awake()
    {
        TryInitComponents();
        Button button = m_Selectable as Button;
        if (button != null)
        {
            button.onClick.AddListener(OnClick);
        }
    }

    /// <summary>
    /// Lazy, because a neighbour can reach this component before its Awake has run, as when its
    /// GameObject has never been active. The player is fetched once Rewired has players.
    /// </summary>
    private void TryInitComponents()
    {
        if (m_Selectable == null)
        {
            m_Selectable = GetComponent<Selectable>();
        }

        if (ReInput.players != null && _player == null)
        {
            _player = ReInput.players.GetPlayer(0);
        }
    }

    public void TrySelectObject(bool skipInputs = false, bool forceSelect = false)
    {
        TryInitComponents();
        // forceSelect selects even an inactive or non-interactable object and skips forwarding.
        if (forceSelect || (m_Selectable != null && m_Selectable.interactable && gameObject.activeInHierarchy))
        {
            EventSystem.current.SetSelectedGameObject(gameObject);
            return;
        }
        
        UiInputSelectable uiSelectable = null;

        // With skipInputs the first linked neighbour is taken in the order left, right, down, up,
        // whatever is pressed.
        if(skipInputs)
        {
            if(_selectableOnLeft != null)
            {
                uiSelectable = _selectableOnLeft;
            }
            else if (_selectableOnRight != null)
            {
                uiSelectable = _selectableOnRight;
            }
            else if (_selectableOnDown != null)
            {
                uiSelectable = _selectableOnDown;
            }
            else if (_selectableOnUp != null)
            {
                uiSelectable = _selectableOnUp;
            }
        }
        else if (_player.GetNegativeButtonDown("Move Horizontal") || _player.GetButtonDown("DPadLeft"))
        {
            uiSelectable = _selectableOnLeft;
        }
        else if (_player.GetButtonDown("Move Horizontal") || _player.GetButtonDown("DPadRight"))
        {
            uiSelectable = _selectableOnRight;
        }
        else if (_player.GetNegativeButtonDown("Move Vertical") || _player.GetButtonDown("DPadDown"))
        {
            uiSelectable = _selectableOnDown;
        }
        else if (_player.GetButtonDown("Move Vertical") || _player.GetButtonDown("DPadUp"))
        {
            uiSelectable = _selectableOnUp;
        }

        if (uiSelectable != null && !uiSelectable._isForwardingSelection)
        {
            // Recurses along the neighbour chain. A neighbour already passing the selection on in
            // this chain is skipped, so a loop of unselectable neighbours ends.
            _isForwardingSelection = true;
            try
            {
                // skipInputs is passed on but forceSelect is not, so each neighbour runs the full
                // test.
                uiSelectable.TrySelectObject(skipInputs);
            }
            finally
            {
                _isForwardingSelection = false;
            }
        }
    }

    public UiInputSelectable GetDownSelectable()
    {
        return _selectableOnDown;
    }

    public UiInputSelectable GetUpSelectable()
    {
        return _selectableOnUp;
    }

    public UiInputSelectable GetLeftSelectable()
    {
        return _selectableOnLeft;
    }

    public UiInputSelectable GetRightSelectable()
    {
        return _selectableOnRight;
    }

    public void SetDownSelectable(UiInputSelectable uiSelectable)
    {
        _selectableOnDown = uiSelectable;
    }

    public void SetUpSelectable(UiInputSelectable uiSelectable)
    {
        _selectableOnUp = uiSelectable;
    }

    public void SetLeftSelectable(UiInputSelectable uiSelectable)
    {
        _selectableOnLeft = uiSelectable;
    }

    public void SetRightSelectable(UiInputSelectable uiSelectable)
    {
        _selectableOnRight = uiSelectable;
    }

    /// <summary>
    /// Hooked in Awake only when the Selectable is a Button. A non-interactable control hands
    /// selection to its first linked neighbour.
    /// </summary>
    public void OnClick()
    {
        TryInitComponents();
        if (!m_Selectable.interactable)
        {
            TrySelectObject(true);
        }
    }
}
