using System;
using System.Linq;
using UnityEngine;

/// <summary>
/// Maps the five sin toggles to SinType values and enforces single selection when requested.
/// </summary>
public class SinSelectionTogglesManager : MonoBehaviour
{
    [SerializeField] private SinSelectionToggle _gluttonyToggle;

    [SerializeField] private SinSelectionToggle _wrathToggle;

    [SerializeField] private SinSelectionToggle _greedToggle;

    [SerializeField] private SinSelectionToggle _lustToggle;

    [SerializeField] private SinSelectionToggle _heresyToggle;

    /// <summary>
    /// Sin selection toggles array
    /// </summary>
    private SinSelectionToggle[] _sinSelectionToggles;

    /// <summary>
    /// Indicates if multiple toggles can be active at a time
    /// </summary>
    private bool _canSelectMultiple;

    // ReSharper disable once CommentTypo

    /// <summary>
    /// Invoked whenever a Sin type is selected or deselected
    /// </summary>
    public event Action<SinType, bool> OnSinSelectedStateChanged;

    public event Action<SinSelectionToggle, SinType> OnSinSelectionTogglePointerEnter;

    public event Action<SinSelectionToggle, SinType> OnSinSelectionTogglePointerExit;

    /// <summary>
    /// O(1)
    /// </summary>
    /// <param name="canSelectMultiple"></param>
    public void Initialize(bool canSelectMultiple)
    {
        _canSelectMultiple = canSelectMultiple;

        // The order here is the order in which the "all toggles" methods visit the toggles.
        _sinSelectionToggles = new[]
        {
            _gluttonyToggle, _greedToggle, _lustToggle, _wrathToggle, _heresyToggle
        };

        foreach (var sinSelectionToggle in _sinSelectionToggles)
        {
            // Toggles start deselected; events are raised but no handlers are attached yet.
            sinSelectionToggle.SetSelectionState(false);

            // Calling Initialize twice would subscribe each handler twice.
            sinSelectionToggle.OnSelectionStateChanged += SinSelectionToggleOnSelectionStateChanged;

            sinSelectionToggle.OnPointerEnter += SinSelectionToggleOnPointerEnter;

            sinSelectionToggle.OnPointerExit += SinSelectionToggleOnPointerExit;
        }
    }

    /// <summary>
    /// Sets the availability state of the toggle of a given Sin
    /// </summary>
    /// <param name="sinType"></param>
    /// <param name="newInteractableState"></param>
    public void SetSinToggleInteractableState(SinType sinType, bool newInteractableState)
    {
        // An undefined sin type has no toggle, so this call throws, unlike
        // SetSinToggleSelectionState, which does nothing.
        GetSinSelectionToggleFromSinType(sinType).SetAvailableState(newInteractableState);
    }

    /// <summary>
    /// Sets the interactability state of all toggles
    /// </summary>
    /// <param name="newInteractableState"></param>
    public void SetAllTogglesInteractableState(bool newInteractableState)
    {
        foreach (var sinSelectionToggle in _sinSelectionToggles)
        {
            sinSelectionToggle.SetAvailableState(newInteractableState);
        }
    }

    /// <summary>
    /// Sets the selection state of the toggle of a given Sin
    /// </summary>
    /// <param name="sinType"></param>
    /// <param name="newSelectionState"></param>
    /// <param name="raiseEvents"></param>
    public void SetSinToggleSelectionState(SinType sinType, bool newSelectionState, bool raiseEvents = true)
    {
        GetSinSelectionToggleFromSinType(sinType)?.SetSelectionState(newSelectionState, raiseEvents);
    }

    /// <summary>
    /// Sets the selection state of all toggles
    /// </summary>
    /// <param name="newSelectionState"></param>
    /// <param name="raiseEvents"></param>
    public void SetAllTogglesSelectionState(bool newSelectionState, bool raiseEvents = true)
    {
        foreach (var sinSelectionToggle in _sinSelectionToggles)
        {
            sinSelectionToggle.SetSelectionState(newSelectionState, raiseEvents);
        }
    }

    /// <summary>
    /// Event Callback
    /// </summary>
    /// <param name="changedSinSelectionToggle"></param>
    /// <param name="newState"></param>
    private void SinSelectionToggleOnSelectionStateChanged(SinSelectionToggle changedSinSelectionToggle, bool newState)
    {
        var sinType = GetSinTypeFromSinSelectionToggle(changedSinSelectionToggle);

        // In single selection mode the other toggles are cleared without raising events, so
        // listeners only hear about the newly selected sin, not the ones it replaced.
        if (!_canSelectMultiple & newState)
        {
            foreach (var sinSelectionToggle in _sinSelectionToggles.Where(sinSelectionToggle => sinSelectionToggle != changedSinSelectionToggle))
            {
                sinSelectionToggle.SetSelectionState(false, false);
            }
        }

        OnSinSelectedStateChanged?.Invoke(sinType, newState);
    }

    private void SinSelectionToggleOnPointerEnter(SinSelectionToggle sinSelectionToggle)
    {
        var sinType = GetSinTypeFromSinSelectionToggle(sinSelectionToggle);

        OnSinSelectionTogglePointerEnter?.Invoke(sinSelectionToggle, sinType);
    }

    private void SinSelectionToggleOnPointerExit(SinSelectionToggle sinSelectionToggle)
    {
        var sinType = GetSinTypeFromSinSelectionToggle(sinSelectionToggle);

        OnSinSelectionTogglePointerExit?.Invoke(sinSelectionToggle, sinType);
    }

    /// <summary>
    /// Returns the SinType of a given SinSelectionToggle
    /// </summary>
    /// <param name="sinSelectionToggle"></param>
    /// <returns></returns>
    private SinType GetSinTypeFromSinSelectionToggle(SinSelectionToggle sinSelectionToggle)
    {
        if (sinSelectionToggle == _gluttonyToggle)
        {
            return SinType.Gluttony;
        }

        if (sinSelectionToggle == _greedToggle)
        {
            return SinType.Greed;
        }

        if (sinSelectionToggle == _lustToggle)
        {
            return SinType.Lust;
        }

        if (sinSelectionToggle == _wrathToggle)
        {
            return SinType.Wrath;
        }

        if (sinSelectionToggle == _heresyToggle)
        {
            return SinType.Heresy;
        }

        // Only reached for a toggle not assigned to any of the five fields.
        return SinType.Undefined;
    }

    /// <summary>
    /// Returns the toggle of a given Sin
    /// </summary>
    /// <param name="sinType"></param>
    /// <returns></returns>
    public SinSelectionToggle GetSinSelectionToggleFromSinType(SinType sinType)
    {
        return sinType switch
        {
            SinType.Gluttony => _gluttonyToggle,
            SinType.Greed => _greedToggle,
            SinType.Lust => _lustToggle,
            SinType.Wrath => _wrathToggle,
            SinType.Heresy => _heresyToggle,
            _ => null
        };
    }
}
