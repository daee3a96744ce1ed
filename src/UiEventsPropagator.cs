/*
 * Re-raises EventSystem pointer, selection and submit callbacks on this object as C# events that
 * carry the object itself, so listeners can react without implementing the handler interfaces.
 * Pointer down and pointer up are forwarded only for the left button. A click is routed to the
 * single or the double click event by its click count.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;

public class UiEventsPropagator : MonoBehaviour, 
    ISelectHandler, ISubmitHandler, 
    IDeselectHandler, IPointerEnterHandler, IPointerExitHandler, IPointerClickHandler, IPointerDownHandler, IPointerUpHandler
{
    public event Action<GameObject> OnPointerEntered;
    public event Action<GameObject> OnSelected;
    public event Action<GameObject> OnSubmitted;
    public event Action<GameObject> OnPointerDowned;
    public event Action<GameObject> OnPointerUpped;
    public event Action<GameObject> OnPointerClicked;
    public event Action<GameObject> OnPointerDoubleClicked;
    public event Action<GameObject> OnDeselected;
    public event Action<GameObject> OnPointerExited;
    
    public void OnPointerEnter(PointerEventData eventData)
    {
        OnPointerEntered?.Invoke(gameObject);
    }

    public void OnSelect(BaseEventData eventData)
    {
        OnSelected?.Invoke(gameObject);
    }

    public void OnSubmit(BaseEventData eventData)
    {
        OnSubmitted?.Invoke(gameObject);
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        if (eventData.button == PointerEventData.InputButton.Left)
        {
            OnPointerDowned?.Invoke(gameObject);
        }
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        if (eventData.button == PointerEventData.InputButton.Left)
        {
            OnPointerUpped?.Invoke(gameObject);
        }    
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        // Only a click count of exactly 2 counts as a double click. A quick double click raises
        // OnPointerClicked for the first click and OnPointerDoubleClicked for the second; a third
        // quick click, counted as 3, raises OnPointerClicked again.
        if (eventData.clickCount == 2)
        {
            OnPointerDoubleClicked?.Invoke(gameObject);
        }
        else
        {
            OnPointerClicked?.Invoke(gameObject);
        }
    }

    public void OnDeselect(BaseEventData eventData)
    {
        OnDeselected?.Invoke(gameObject);
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        OnPointerExited?.Invoke(gameObject);
    }

    #region CLEAN 

    private void OnDestroy()
    {
        // Drops every subscriber so the delegates stop referencing listener objects once this
        // object is destroyed.
        OnPointerEntered = null;
        OnSelected = null;
        OnSubmitted = null;
        OnPointerDowned = null;
        OnPointerUpped = null;
        OnPointerClicked = null;
        OnPointerDoubleClicked = null;
        OnDeselected = null;
        OnPointerExited = null;
    }

    #endregion 
}
