/*
 * A sin toggle button that tracks whether it is selected and available, shows the matching groups
 * of objects, and re-raises pointer and gamepad focus as its own events. Start wires the button
 * and the events propagator, then draws the initial state. Toggle and SetSelectionState change the
 * selection and notify listeners, while SetAvailableState changes only interactability and
 * visuals.
 */
using System;
using Extensions;
using Tools;
using Tools.Analytics;
using Tools.uGUI;
using UnityEngine;
using UnityEngine.UI;

public class SinSelectionToggle : MonoBehaviour
{
    [SerializeField] private Button _toggleButton;

    [SerializeField] private UiEventsPropagator _uiEventsPropagator;

    [SerializeField] private GameObject[] _shownWhenUnselected;

    [SerializeField] private GameObject[] _shownWhenSelected;

    [SerializeField] private GameObject[] _shownWhenUnavailable;

    [Header("Instance properties")]
    [SerializeField] private bool _canUnselect;
    
    public bool IsSelected { get; private set; }

    public bool IsAvailable { get; private set; }
    
    public Button ToggleButton => _toggleButton;

    public event Action<SinSelectionToggle, bool> OnSelectionStateChanged;

    public event Action<SinSelectionToggle> OnPointerEnter;

    public event Action<SinSelectionToggle> OnPointerExit;

    private void Start()
    {
        _toggleButton.onClick.AddListener(ToggleButtonOnClicked);

        _uiEventsPropagator.OnPointerEntered += UiEventsPropagatorOnPointerEnter;
        _uiEventsPropagator.OnPointerExited += UiEventsPropagatorOnPointerExit;
        _uiEventsPropagator.OnSelected += UiEventsPropagatorOnSelect;
        _uiEventsPropagator.OnDeselected += UiEventsPropagatorOnDeselect;

        UpdateSelectionIndicators();
    }

    /// <summary>
    /// Toggles the SIn
    /// </summary>
    public void Toggle()
    {
        // Unlike a click, Toggle ignores _canUnselect and always raises OnSelectionStateChanged.
        IsSelected = !IsSelected;

        UpdateSelectionIndicators();

        OnSelectionStateChanged?.Invoke(this, IsSelected);
    }

    /// <summary>
    /// Changes the availability state of the toggle
    /// </summary>
    /// <param name="newAvailableState"></param>
    public void SetAvailableState(bool newAvailableState)
    {
        IsAvailable = newAvailableState;

        // An unavailable toggle can't be clicked, but its selection can still be set from code.
        _toggleButton.interactable = IsAvailable;

        //Update visuals
        UpdateSelectionIndicators();
    }

    /// <summary>
    /// Changes the current selection state
    /// </summary>
    /// <param name="newSelectionState"></param>
    /// <param name="raiseEvents"></param>
    public void SetSelectionState(bool newSelectionState, bool raiseEvents = true)
    {
        // An unchanged state returns early, without a visual update or an event.
        if (IsSelected == newSelectionState)
        {
            return;
        }

        IsSelected = newSelectionState;

        //Update visuals
        UpdateSelectionIndicators();

        // Passing false lets a caller change several toggles without each reporting back, for
        // example when clearing the others after one is picked.
        if (raiseEvents)
        {
            OnSelectionStateChanged?.Invoke(this, IsSelected);
        }
    }

    private void ToggleButtonOnClicked()
    {
        if (IsSelected && !_canUnselect)
        {
            return;
        }
        
        Toggle();
    }

    private void UiEventsPropagatorOnPointerEnter(GameObject uiEventsPropagator)
    {
        OnPointerEnter?.Invoke(this);
    }

    private void UiEventsPropagatorOnPointerExit(GameObject uiEventsPropagator)
    {
        OnPointerExit?.Invoke(this);
    }

    private void UiEventsPropagatorOnSelect(GameObject uiEventsPropagator)
    {
        // In gamepad mode, focus moving onto the toggle acts as pointer enter, so hover feedback
        // follows controller navigation.
        if (InputHelper.IsGamepadMode())
        {
            OnPointerEnter?.Invoke(this);
        }
    }

    private void UiEventsPropagatorOnDeselect(GameObject uiEventsPropagator)
    {
        if (InputHelper.IsGamepadMode())
        {
            OnPointerExit?.Invoke(this);
        }
    }

    private void UpdateSelectionIndicators()
    {
        // The selected and unselected groups are always opposite, while the unavailable group
        // depends only on IsAvailable and can show alongside either.
        foreach (var shownWhenUnselectedGameObject in _shownWhenUnselected)
        {
            shownWhenUnselectedGameObject.SetActive(!IsSelected);
        }

        foreach (var shownWhenSelectedGameObject in _shownWhenSelected)
        {
            shownWhenSelectedGameObject.SetActive(IsSelected);
        }

        foreach (var shownWhenUnavailableGameObject in _shownWhenUnavailable)
        {
            shownWhenUnavailableGameObject.SetActive(!IsAvailable);
        }
    }
}
