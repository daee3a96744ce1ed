/*
 * Shows one Damned as a selectable entry: Initialize stores the data holder, fills whichever
 * display elements are assigned and clears the selection mark. Clicks go through the UI events
 * propagator, whose selection event is raised again as OnSelected with this entry, so a listener
 * can tell which entry was picked. Hovering shows a tooltip for the stored Damned.
 */
using System;
using Assets.Scripts.CoreGame.Data.Souls;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class ForgedDamnedSummaryBehaviour : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
    [HideInInspector]
    public SoulDataHolder DamnedDataHolder;

    public Button Button;

    public event Action<ForgedDamnedSummaryBehaviour> OnSelected;

    [SerializeField]
    private UiEventsPropagator _uiEventsPropagator;
    [SerializeField]
    private Image _damnedImage;
    [SerializeField]
    private TextMeshProUGUI _damnedNameText;
    [SerializeField]
    private TextMeshProUGUI _damnedValueText;
    [SerializeField]
    private TextMeshProUGUI _damnedDescriptionText;
    [SerializeField]
    private GameObject _selectionIndicator;
    [SerializeField] private DamnedTooltip _damnedTooltip;

    [SerializeField]
    private GameObject[] _damnedWillCostIcons = Array.Empty<GameObject>();

    public UiEventsPropagator UiEventsPropagator => _uiEventsPropagator;

    private void Awake()
    {
        // Subscribed once in Awake; OnClicked relies on this link to reach OnSelected.
        UiEventsPropagator.OnSelected += OnButtonSelected;
    }

    private void OnButtonSelected(GameObject obj)
    {
        OnSelected?.Invoke(this);
    }

    public void Initialize(SoulDataHolder damnedDataHolder)
    {
        DamnedDataHolder = damnedDataHolder;

        DisplayDamnedDetails(DamnedDataHolder);
        SetSelectedState(false);
    }

    public void SetSelectedState(bool newSelectedState)
    {
        _selectionIndicator.SetActive(newSelectedState);
    }

    public void OnClicked()
    {
        UiEventsPropagator.OnSelect(null);
    }

    private void DisplayDamnedDetails(SoulDataHolder damnedDataHolder)
    {
        if (_damnedImage != null)
        {
            _damnedImage.sprite = damnedDataHolder?.AvatarSprite;
        }

        if (_damnedNameText != null)
        {
            // Falls back to the name key when no translation is set; a null holder leaves the text
            // null.
            _damnedNameText.text = damnedDataHolder?.NameTranslation ?? damnedDataHolder?.NameKey;
        }

        if (_damnedValueText != null)
        {
            _damnedValueText.text = damnedDataHolder?.Value.ToString();
        }

        if (_damnedDescriptionText != null)
        {
            _damnedDescriptionText.text = damnedDataHolder?.EffectsDescriptionTranslation ?? damnedDataHolder?.DescriptionKey;
        }

        // Icons with an index below WillCost are shown and the rest hidden. Example: WillCost 2
        // with four icons turns on the first two; with a null holder the comparison is false and
        // all are hidden.
        for (var i = 0; i < _damnedWillCostIcons.Length; i++)
        {
            var willCostIcon = _damnedWillCostIcons[i];
            // Unassigned entries in the array are skipped.
            if(willCostIcon == null)
                continue;

            var shouldActivate = i < damnedDataHolder?.WillCost;

            willCostIcon.SetActive(shouldActivate);
        }
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        _damnedTooltip?.gameObject.SetActive(true);
        _damnedTooltip?.Show(DamnedDataHolder);
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        _damnedTooltip?.gameObject.SetActive(false);
    }
}
