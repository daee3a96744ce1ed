/*
 * Shows one building as a clickable, selectable card. Initialize fills the icon, title and
 * description from the given BuildingData and, unless cost and requirements are ignored, hands the
 * same data to the requirements display. A pointer click or a submit raises OnSelected, while
 * gaining selection raises OnHighlighted. Disable and Reset both drop OnSelected subscribers and
 * clear BuildingData; they differ only in leaving the GameObject inactive or active.
 */
using System;
using Buildings;
using Tools.Pooling;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class BuildingConstructionCard : MonoBehaviour, IPoolable, IPointerClickHandler, ISelectHandler, ISubmitHandler
{
    [SerializeField] 
    private Image _buildingIconImage;
    [SerializeField]
    private TextMeshProUGUI _cardTitleText;
    [SerializeField]
    private TextMeshProUGUI _cardDescriptionText;
    [SerializeField]
    private BuildingConstructionRequirementsDisplayBehaviour _buildingConstructionCardRequirementsDisplayBehaviour;
    
    public Transform TutorialContainer;

    public event Action<BuildingConstructionCard> OnSelected;
    public event Action<BuildingConstructionCard> OnHighlighted;

    public bool IsActive => gameObject.activeSelf;

    public BuildingData BuildingData { get; private set; }

    public Button CardButton { get; private set; }


    public void Initialize(BuildingData buildingData, bool ignoreCostAndRequirements)
    {
        BuildingData = buildingData;
        // Fetched on each Initialize, so CardButton stays null until the first call.
        CardButton = GetComponent<Button>();

        _buildingIconImage.sprite = BuildingData.DataHolder.BuildingIcon;
        _cardTitleText.text = BuildingData.Name;
        _cardDescriptionText.text = BuildingData.Description;

        // When ignored, the requirements display is not touched and keeps whatever it last showed.
        if (!ignoreCostAndRequirements)
        {
            _buildingConstructionCardRequirementsDisplayBehaviour.UpdateDetails(BuildingData);
        }
    }

    public void Disable()
    {
        gameObject.SetActive(false);
        OnSelected = null;
        BuildingData = null;
    }

    public void Reset()
    {
        gameObject.SetActive(true);
        OnSelected = null;
        BuildingData = null;
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        OnSelected?.Invoke(this);
    }

    public void OnSelect(BaseEventData eventData)
    {
        OnHighlighted?.Invoke(this);
    }

    public void OnSubmit(BaseEventData eventData)
    {
        OnSelected?.Invoke(this);
    }
}
