/*
 * Re-raises a Unity Button's clicks and its pointer and selection events as three plain C# events.
 * Mouse hover and keyboard or gamepad selection both reach the same OnEnter and OnExit listeners.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class ButtonInteractableHandler : MonoBehaviour, IPointerExitHandler, IPointerEnterHandler, ISelectHandler, IDeselectHandler
{
    public Button Button;

    private void Awake()
    {
        // The lambda reads OnClick at click time, so handlers subscribed after Awake still fire.
        Button.onClick.AddListener(() => { OnClick?.Invoke(); });
    }

    public event Action OnEnter;

    public void OnPointerEnter(PointerEventData eventData)
    {
        OnEnter?.Invoke();
    }

    public event Action OnExit;

    public void OnPointerExit(PointerEventData eventData)
    {
        OnExit?.Invoke();
    }

    public event Action OnClick;

    public void OnSelect(BaseEventData eventData)
    {
        OnEnter?.Invoke();
    }

    public void OnDeselect(BaseEventData eventData)
    {
        OnExit?.Invoke();
    }
}
