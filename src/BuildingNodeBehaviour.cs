/*
 * Drives one building node in the construction menu. It shows the building's icon, its built and
 * can-be-built indicators and a compact requirements display, and turns UI events from its
 * propagator into a tooltip and two outward events. Pointer enter and selection show the tooltip,
 * and selection also raises OnHighlighted. Submit and click hide the tooltip and raise OnSelected,
 * while deselect and pointer exit only hide it. UpdateRequirements is public so an owner can
 * refresh the indicators after resources or buildings change.
 */
using System;
using System.Text;
using Buildings;
using UnityEngine;
using UnityEngine.UI;

public class BuildingNodeBehaviour : MonoBehaviour
{
    /// <summary>
    /// Must be assigned before Awake, which reads its icon and built state at once.
    /// </summary>
    public BuildingDataHolder BuildingDataHolder;

    [SerializeField]
    private Image _buildingIconImage;

    [SerializeField]
    private GameObject _buildingCanBeBuiltIndicator;

    [SerializeField]
    private GameObject _buildingBuiltIndicator;

    [SerializeField]
    private BuildingConstructionRequirementsCompactDisplayBehaviour _buildingConstructionCardRequirementsDisplayBehaviour;

    [SerializeField]
    private UiEventsPropagator _uiEventsPropagator;

    public UiEventsPropagator EventsPropagator 
    {
        get { return _uiEventsPropagator; }
    }

    public event Action<BuildingNodeBehaviour> OnHighlighted;
    public event Action<BuildingNodeBehaviour> OnSelected;

    /// <summary>
    /// One buffer is reused for every tooltip and cleared before each use, so the cost text and the
    /// final text share it in turn.
    /// </summary>
    private StringBuilder _sb = new StringBuilder();

    private void Awake()
    {
        _buildingIconImage.overrideSprite = BuildingDataHolder.BuildingIcon;

        _uiEventsPropagator.OnPointerEntered += UiEventsPropagatorOnPointerEntered;
        _uiEventsPropagator.OnSelected += UiEventsPropagatorOnSelected;
        _uiEventsPropagator.OnSubmitted += UiEventsPropagatorOnSubmitted;
        // Click and submit share one handler, so a mouse click and a keyboard or gamepad submit
        // both raise OnSelected.
        _uiEventsPropagator.OnPointerClicked += UiEventsPropagatorOnSubmitted;
        _uiEventsPropagator.OnDeselected += UiEventsPropagatorOnDeselected;
        _uiEventsPropagator.OnPointerExited += UiEventsPropagatorOnPointerExited;

        bool isBuilt = BuildingsHelper.IsBuildingBuilt(BuildingDataHolder);
        _buildingBuiltIndicator.SetActive(isBuilt);

        // Only an unbuilt node fills its requirements display and can-be-built indicator here.
        if (!isBuilt)
            UpdateRequirements();
    }

    public void UpdateRequirements()
    {
        bool isBuilt = BuildingsHelper.IsBuildingBuilt(BuildingDataHolder);
        _buildingBuiltIndicator.SetActive(isBuilt);

        // The built flag is passed along with the holder; the can-be-built indicator below is set
        // only while the building is unbuilt, so once it is built the indicator keeps its last
        // value.
        _buildingConstructionCardRequirementsDisplayBehaviour.UpdateRequirementsDisplay(BuildingDataHolder, isBuilt);
        if (!isBuilt)
        {
            bool canBeBuilt = BuildingsHelper.CanBeBuilt(BuildingDataHolder);
            _buildingCanBeBuiltIndicator.SetActive(canBeBuilt);
        }
    }

    private void UiEventsPropagatorOnPointerEntered(GameObject eventsPropagator)
    {
        ShowTooltip(eventsPropagator);
    }

    private void UiEventsPropagatorOnSelected(GameObject eventsPropagator)
    {
        ShowTooltip(eventsPropagator);
        OnHighlighted?.Invoke(this);
    }

    private void ShowTooltip(GameObject eventsPropagator)
    {
        if (!BuildingsHelper.IsBuildingBuilt(BuildingDataHolder))
        {
            _sb.Clear();
            // Adds one line per cost entry with a positive amount: for example an Obols amount of
            // 40 becomes that type's sprite tag, then 40, then a newline. Zero or negative
            // amounts, Undefined, Unspecified and any unlisted type add nothing.
            foreach (var resourceTypeAmount in BuildingDataHolder.ConstructionCost.AllMetaResources) 
            {
	            if( resourceTypeAmount.Amount <= 0 )
		            continue;

	            switch( resourceTypeAmount.Type )
	            {
		            case ResourceType.Undefined:
		            case ResourceType.Unspecified:
			            continue;
		            case ResourceType.Obols:
			            {
				            _sb.Append( $"<sprite=13> {resourceTypeAmount.Amount}" ).AppendLine();
				            continue;
			            }
		            case ResourceType.Soulshards:
			            {
							_sb.Append( $"<sprite=14> {resourceTypeAmount.Amount}" ).AppendLine();
							continue;
			            }
		            case ResourceType.Skulls:
			            {
							_sb.Append( $"<sprite=15> {resourceTypeAmount.Amount}" ).AppendLine();
							continue;
			            }
		            case ResourceType.Filth:
			            {
							_sb.Append( $"<sprite=16> {resourceTypeAmount.Amount}" ).AppendLine();
							continue;
			            }
		            case ResourceType.Desires:
			            {
							_sb.Append( $"<sprite=17> {resourceTypeAmount.Amount}" ).AppendLine();
							continue;
			            }
		            case ResourceType.Idols:
			            {
							_sb.Append( $"<sprite=18> {resourceTypeAmount.Amount}" ).AppendLine();
							continue;
			            }
		            case ResourceType.Relics:
			            {
							_sb.Append( $"<sprite=12> {resourceTypeAmount.Amount}" ).AppendLine();
							continue;
			            }
		            default:
			            continue;
	            }
            }

            // The cost lines are saved and the buffer reset so the description can come first,
            // followed by the cost block.
            string cost = _sb.ToString();
            _sb.Clear();
            _sb.Append(BuildingDataHolder.TemporaryBuildingData.Description).AppendLine();
            _sb.Append(cost);

            // The tooltip is anchored at the propagator's position and parented to its transform.
            GlobalTooltip.ShowTooltip(BuildingDataHolder.TemporaryBuildingData.Name, _sb.ToString(), 
                eventsPropagator.transform.position, eventsPropagator.transform);
        }
        else
        {
            // A built building's tooltip shows only its name and description, with no cost.
            GlobalTooltip.ShowTooltip(BuildingDataHolder.TemporaryBuildingData.Name, BuildingDataHolder.TemporaryBuildingData.Description, 
                eventsPropagator.transform.position, eventsPropagator.transform);
        }
    }

    private void UiEventsPropagatorOnSubmitted(GameObject eventsPropagator)
    {
        // The tooltip is hidden first, then OnSelected is raised to the owner.
        GlobalTooltip.HideTooltip();
        OnSelected?.Invoke(this);
    }

    private void UiEventsPropagatorOnDeselected(GameObject eventsPropagator)
    {
        GlobalTooltip.HideTooltip();
    }

    private void UiEventsPropagatorOnPointerExited(GameObject eventsPropagator)
    {
        GlobalTooltip.HideTooltip();
    }
}
