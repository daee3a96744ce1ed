/*
 * Turns one roster slot's pointer and selection events into three events that pass the slot
 * itself, and keeps a selected indicator and a locked indicator in sync. Pointer enter, click and
 * exit raise OnHighlighted, OnClicked and OnDownlighted. In gamepad mode, gaining selection raises
 * OnHighlighted and then OnClicked, so moving to a slot both shows its tooltip and selects its
 * hero.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;

public class CharacterSelectionPanelRosterPositionBehaviour : MonoBehaviour, IPointerEnterHandler, IPointerClickHandler, IPointerExitHandler, ISelectHandler, IDeselectHandler
{
    [SerializeField]
    private GameObject _selectionIndicator = null;
    [SerializeField]
    private GameObject _lockedIndicator = null;

    public event Action<CharacterSelectionPanelRosterPositionBehaviour> OnHighlighted;
    public event Action<CharacterSelectionPanelRosterPositionBehaviour> OnClicked;
    public event Action<CharacterSelectionPanelRosterPositionBehaviour> OnDownlighted;

    public bool IsLocked { get; private set; }

    public void SetSelectionState(bool newState)
    {
        _selectionIndicator.SetActive(newState);
    }

    /// <summary>
    /// The only place IsLocked changes, so the flag and its indicator can't drift apart.
    /// </summary>
    public void SetLockedState(bool newState)
    {
        IsLocked = newState;
        _lockedIndicator.SetActive(IsLocked);
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        OnHighlighted?.Invoke(this);
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        OnClicked?.Invoke(this);
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        OnDownlighted?.Invoke(this);
    }

    public void OnSelect(BaseEventData eventData)
    {
        // Outside gamepad mode, selection changes raise nothing, and the pointer handlers above
        // carry mouse input.
        if (!InputHelper.IsGamepadMode()) return;
        OnHighlighted?.Invoke(this);
        OnClicked?.Invoke(this);
    }

    public void OnDeselect(BaseEventData eventData)
    {
        if (!InputHelper.IsGamepadMode()) return;
        OnDownlighted?.Invoke(this);
    }
}
