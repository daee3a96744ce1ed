using Buildings;
using UnityEngine;

/// <summary>
/// Links the building details panel to the nadir building manager of whichever building is shown.
/// ShowBuildingDetails stores the building and looks up its manager. HideBuildingDetails and
/// SetCurrentBuildingAsConstructed act on that stored manager, so ShowBuildingDetails must be
/// called before either of them. Presses on the panel's construct and back buttons are passed on as
/// this class's own events.
/// </summary>
public class NadirBuildingViewManager : MonoBehaviour
{
    [SerializeField]
    private BuildingDetailsPanelBehaviour _buildingDetailsPanelBehaviour = default;
    
    private BuildingData _displayedBuildingData;
    private NadirBuildingManager _nadirBuildingManager;

    public event System.Action<BuildingData> OnBuildingConstructButtonSelected;
    public event System.Action OnBackedOut;
    
    private void Start()
    {
        _buildingDetailsPanelBehaviour.OnConstructButtonSelected += BuildingDetailsPanelBehaviourOnConstructButtonSelected;
        _buildingDetailsPanelBehaviour.OnBackButtonSelected += BuildingDetailsPanelBehaviourOnBackButtonSelected;
    }

    public void ShowBuildingDetails(BuildingData buildingData, bool ignoreCostAndRequirements)
    {
        _displayedBuildingData = buildingData;
        // The manager is looked up again on each call, so later hide and construct calls target
        // the most recently shown building.
        _nadirBuildingManager = BuildingsHelper.GetNadirBuildingManager(buildingData);
        _buildingDetailsPanelBehaviour.ShowDetails(_displayedBuildingData, ignoreCostAndRequirements);
        // The panel is filled before the building is marked active.
        _nadirBuildingManager.SetAsActive();
    }

    public void HideBuildingDetails()
    {
        _buildingDetailsPanelBehaviour.HideDetails();
        _nadirBuildingManager.SetAsInactive();
    }

    public void SetCurrentBuildingAsConstructed()
    {
        _nadirBuildingManager.SetAsConstructed();
    }

    private void BuildingDetailsPanelBehaviourOnConstructButtonSelected(BuildingDetailsPanelBehaviour buildingDetailsPanelBehaviour)
    {
        // Listeners get the stored building, not the panel argument, so they see whatever
        // ShowBuildingDetails set last.
        OnBuildingConstructButtonSelected?.Invoke(_displayedBuildingData);
    }

    private void BuildingDetailsPanelBehaviourOnBackButtonSelected(BuildingDetailsPanelBehaviour obj)
    {
        OnBackedOut?.Invoke();
    }
}
