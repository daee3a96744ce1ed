/*
 * Wraps a choice button with a selection indicator. Select events from a UiEventsPropagator are
 * forwarded as OnSelected, and both submit and pointer-click events are forwarded as OnSubmited,
 * each passing this component. The indicator is hidden in Awake and afterwards changes only
 * through SetSelectedState.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class ChoiceButtonWithSelectionIndicatorBehaviour : MonoBehaviour
{
    public event Action<ChoiceButtonWithSelectionIndicatorBehaviour> OnSelected;
    public event Action<ChoiceButtonWithSelectionIndicatorBehaviour> OnSubmited;

    [SerializeField]
    private UiEventsPropagator _uiEventsPropagator;

    [SerializeField]
    private GameObject _selectionIndicator;
    
    /// <summary>
    /// Finds the first child Button on first access, including inactive ones, and caches it.
    /// </summary>
    public Button ChoiceButton => _choiceButton ?? (_choiceButton = GetComponentInChildren<Button>(true));

    private Button _choiceButton;

    private void Awake()
    {
        _uiEventsPropagator.OnSelected += OnButtonSelected;
        _uiEventsPropagator.OnSubmitted += OnButtonSubmited;
        _uiEventsPropagator.OnPointerClicked += OnButtonSubmited;
        
        SetSelectedState(false);
    }
    
    private void OnButtonSubmited(GameObject obj) 
    {
        OnSubmited?.Invoke(this);
    }

    private void OnButtonSelected(GameObject obj)
    {
        OnSelected?.Invoke(this);
    }
    
    public void SetSelectedState(bool newSelectedState)
    {
        _selectionIndicator.SetActive(newSelectedState);
    }
}
