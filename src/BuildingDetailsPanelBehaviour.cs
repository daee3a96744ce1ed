/*
 * Shows a panel with one building's name, description, requirements and module info panels, plus
 * construct and back buttons that raise events for the owner to handle. ShowDetails fills the
 * panel, sets the construct button's visibility from whether the building is built and its
 * interactability from whether it can be built, rebuilds info panels and registers a UI input
 * context. HideDetails hides the panel and unregisters that context.
 */
using System;
using Buildings;
using Tools.uGUI;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class BuildingDetailsPanelBehaviour : MonoBehaviour
{
    [SerializeField]
    private GameObject _mainContainer;
    [SerializeField]
    private TextMeshProUGUI _headerText;
    [SerializeField]
    private TextMeshProUGUI _detailsText;
    [SerializeField]
    private BuildingConstructionRequirementsDisplayBehaviour _buildingConstructionRequirementsDisplayBehaviour;
    [SerializeField]
    private Transform _infoPanelsContainer;
    [SerializeField]
    private Button _constructButton;
    [SerializeField]
    private Button _backButton;


    private UiInputContext _inputContext;

    public event Action<BuildingDetailsPanelBehaviour> OnConstructButtonSelected;
    public event Action<BuildingDetailsPanelBehaviour> OnBackButtonSelected;

    public BuildingData BuildingData { get; private set; }

    private void Start()
    {
        _constructButton.onClick.AddListener(ConstructButtonOnClicked);
        _backButton.onClick.AddListener(BackButtonOnClicked);
        _mainContainer.SetActive(false);

        ControlsNavigationHelper.SetupControlsVerticalNavigation(_constructButton, _backButton);
    }

    public void ShowDetails(BuildingData buildingData, bool ignoreCostAndRequirements)
    {
        _mainContainer.SetActive(true);
        
        BuildingData = buildingData;

        _headerText.text = BuildingData.Name;
        _detailsText.text = BuildingData.Description;

        if (!ignoreCostAndRequirements)
        {
            _buildingConstructionRequirementsDisplayBehaviour.UpdateDetails(BuildingData);
        }
        else
        {
            // Null makes the requirements display hide its indicators and icons.
            _buildingConstructionRequirementsDisplayBehaviour.UpdateDetails(null);
        }

        var isBuildingAlreadyBuilt = BuildingsHelper.IsBuildingBuilt(buildingData);
        var canBuildingBeConstructed = BuildingsHelper.CanBeBuilt(buildingData);

        // A built building hides the construct button; an unbuilt one that cannot be built keeps
        // it visible but disabled.
        _constructButton.gameObject.SetActive(!isBuildingAlreadyBuilt);
        _constructButton.interactable = canBuildingBeConstructed;

        DisplayInfoPanels(buildingData.DataHolder);
        RegisterInput();

        if (InputHelper.IsGamepadMode())
        {
            // Gamepad focus starts on the back button.
            EventSystem.current.SetSelectedGameObject(_backButton.gameObject);
        }
    }

    public void HideDetails()
    {
        _mainContainer.SetActive(false);

        UnregisterInput();
    }

    private void DisplayInfoPanels(BuildingDataHolder buildingDataHolder)
    {
        ClearInfoPanels();
        foreach (var buildingModuleDataHolder in buildingDataHolder.BuildingModuleDataHolders)
        {
            // Modules without an info panel prefab add nothing.
            if (buildingModuleDataHolder.OptionalInfoPanelPrefab != null)
            {
                var infoPanelGo = Instantiate(buildingModuleDataHolder.OptionalInfoPanelPrefab, _infoPanelsContainer);
                // Every IInfoPanel in the instance, nested ones included, is initialised with the
                // building and its module.
                var infoPanelInterfaces = infoPanelGo.GetComponentsInChildren<IInfoPanel>();
                foreach (var infoPanelInterface in infoPanelInterfaces)
                {
                    infoPanelInterface.Initialize(buildingDataHolder, buildingModuleDataHolder);
                }
            }
        }
    }

    private void ClearInfoPanels()
    {
        // Destroy is deferred to the end of the frame, so old panels still sit in the container
        // while the new ones are added.
        for (int i = _infoPanelsContainer.childCount - 1; i >= 0; i--)
        {
            Destroy(_infoPanelsContainer.GetChild(i).gameObject);
        }
    }

    
    private void ConstructButtonOnClicked()
    {
        OnConstructButtonSelected?.Invoke(this);
    }

    private void BackButtonOnClicked()
    {
        OnBackButtonSelected?.Invoke(this);
    }

    private void RegisterInput()
    {
        // The context is created once and reused across shows; Cancel invokes the back button's
        // click, and the two other actions are registered with null handlers.
        if (_inputContext == null)
        {
            _inputContext = new UiInputContext(true, _backButton.gameObject);
            _inputContext.RegisterInputAction(InputActions.Cancel, _backButton.onClick.Invoke);
            _inputContext.RegisterInputAction(InputActions.PauseGamepad, null);
            _inputContext.RegisterInputAction(InputActions.UIGoToCharacterSelectAction, null);
        }

        // Both selection fields are reset to the back button on every show.
        _inputContext.FirstToSelect = _backButton.gameObject;
        _inputContext.LastSelected = _backButton.gameObject;
        // Registered on every ShowDetails; HideDetails is the matching unregister.
        UiInputListener.RegisterContext(_inputContext);
    }

    private void UnregisterInput()
    {
        UiInputListener.UnregisterContext(_inputContext);
    }
}
