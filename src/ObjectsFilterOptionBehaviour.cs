/*
 * A filter option that toggles its checkmark and reports the change, and labels its category with
 * the number of matching objects. Events from the attached UiEventsPropagator drive it: focus
 * shows or hides the highlight objects, while a submit or a pointer click flips the selection and
 * raises OnSelected or OnDeselected. SetSelection sets the state from code without raising either
 * event.
 */
using System;
using Extensions;
using I2.Loc;
using TMPro;
using UnityEngine;

public class ObjectsFilterOptionBehaviour : MonoBehaviour
{
    public event Action<ObjectsFilterOptionBehaviour> OnSelected;
    public event Action<ObjectsFilterOptionBehaviour> OnDeselected;

    [SerializeField] private UiEventsPropagator _uiEventsPropagator;
    [SerializeField] private TextMeshProUGUI _categoryNameText;
    [SerializeField] private Localize _categoryNameLocalization;
    [SerializeField] private GameObject _checkmarkObject;
    [SerializeField] private GameObject[] _highlightObjects;

    private bool _selected;
    private int _objectsAmount;

    public bool IsSelected => _selected;
    public UiEventsPropagator EventsPropagator => _uiEventsPropagator;

    private void Start()
    {
        _uiEventsPropagator.OnSelected += UiEventsPropagatorOnSelected;
        _uiEventsPropagator.OnDeselected += UiEventsPropagatorOnDeselected;
        // Submit and pointer click share one handler, so keyboard, pad and mouse toggle the option
        // the same way.
        _uiEventsPropagator.OnSubmitted += UiEventsPropagatorOnSubmitted;
        _uiEventsPropagator.OnPointerClicked += UiEventsPropagatorOnSubmitted;
        // The label is rebuilt whenever the Localize component raises its event, such as on a
        // language change, so the count stays appended.
        _categoryNameLocalization.LocalizeEvent.AddListener(UpdateCategoryNameWithObjectsAmount);

        SetHighlightObjectsVisibility(false);
    }

    public void SetObjectsAmount(int objectsAmount)
    {
        _objectsAmount = objectsAmount;
        UpdateCategoryNameWithObjectsAmount();
    }

    public void SetHighlighted(bool highlighted)
    {
        SetHighlightObjectsVisibility(highlighted);
    }
    
    public void SetSelection(bool selected)
    {
        _selected = selected;
        // Updates the checkmark silently, unlike a submit, which raises the selection events.
        _checkmarkObject.SetActive(_selected);
    }
    
    private void UiEventsPropagatorOnSelected(GameObject a)
    {
        SetHighlightObjectsVisibility(true);
    }

    private void UiEventsPropagatorOnDeselected(GameObject a)
    {
        SetHighlightObjectsVisibility(false);
    }

    private void UiEventsPropagatorOnSubmitted(GameObject a)
    {
        // Each submit or click flips the state, so two in a row end deselected again with both
        // events raised.
        _selected = !_selected;
        _checkmarkObject.SetActive(_selected);
        if (_selected)
        {
            OnSelected?.Invoke(this);
        }
        else
        {
            OnDeselected?.Invoke(this);
        }
    }

    private void UpdateCategoryNameWithObjectsAmount()
    {
        // Produces the translated category name followed by the count, e.g. a count of 3 appends "
        // (3)".
        _categoryNameText.text = $"{_categoryNameLocalization.FinalTerm.Translate()} ({_objectsAmount})";
    }

    private void SetHighlightObjectsVisibility(bool visibility)
    {
        foreach (var highlightObject in _highlightObjects)
        {
            highlightObject.SetActive(visibility);
        }
    }
}
