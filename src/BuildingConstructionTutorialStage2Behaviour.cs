/*
 * Shows the second stage of a building construction tutorial inside the building details panel it
 * sits under, and hides it again once the player picks that panel's construct or back button.
 * ShowTutorial finds the panel among the parent objects, fills the text with the building's name
 * and subscribes to both panel events. HideTutorial deactivates the object and removes those
 * subscriptions, and both button handlers go through it.
 */
using Extensions;
using I2.Loc;
using TMPro;
using UnityEngine;
using ScriptLocalization = I2.Loc.ScriptLocalization;

public class BuildingConstructionTutorialStage2Behaviour : MonoBehaviour
{
    [SerializeField]
    private TextMeshProUGUI _tutorialContentText;

    private BuildingDetailsPanelBehaviour _buildingDetailsPanelBehaviour;
    

    public void ShowTutorial(BuildingConstructionTutorialDataHolder buildingConstructionTutorial)
    {
        // The cast to object skips Unity's overloaded null check, so the parent lookup runs only
        // while the field has never been assigned.
        if ((object)_buildingDetailsPanelBehaviour == null)
        {
            _buildingDetailsPanelBehaviour = GetComponentInParent<BuildingDetailsPanelBehaviour>();
        }

        // This check uses Unity's equality, so a missing or destroyed panel stops here before the
        // object is shown or any event is subscribed.
        if (_buildingDetailsPanelBehaviour == null)
        {
            return;
        }

        gameObject.SetActive(true);

        string buildingName = buildingConstructionTutorial.BuildingWithTheTutorial.TemporaryBuildingData.Name;

        // In gamepad mode the key with the gamepad suffix is tried first, and its {0} placeholder
        // receives the building name. Without such a translation the plain stage 2 key is used.
        if (InputHelper.IsGamepadMode() && LocalizationManager.TryGetTranslation(buildingConstructionTutorial.TutorialStage2TranslationKey + GameSettings.UiSettings.GamepadSpecificLocalizationsSuffix, out string localizedText))
        {
            _tutorialContentText.text = string.Format(localizedText, buildingName);
        }
        else
        {
            _tutorialContentText.text = buildingConstructionTutorial.TutorialStage2TranslationKey.TranslateAndReplace(buildingName);
        }

        _buildingDetailsPanelBehaviour.OnConstructButtonSelected += BuildingDetailsPanelBehaviourOnConstructButtonSelected;
        _buildingDetailsPanelBehaviour.OnBackButtonSelected += BuildingDetailsPanelBehaviourOnBackButtonSelected;
    }

    public void HideTutorial()
    {
        gameObject.SetActive(false);

        if (_buildingDetailsPanelBehaviour != null)
        {
            _buildingDetailsPanelBehaviour.OnConstructButtonSelected -= BuildingDetailsPanelBehaviourOnConstructButtonSelected;
            _buildingDetailsPanelBehaviour.OnBackButtonSelected -= BuildingDetailsPanelBehaviourOnBackButtonSelected;
        }
    }

    private void BuildingDetailsPanelBehaviourOnConstructButtonSelected(BuildingDetailsPanelBehaviour buildingDetailsPanelBehaviour)
    {
        HideTutorial();
    }

    private void BuildingDetailsPanelBehaviourOnBackButtonSelected(BuildingDetailsPanelBehaviour buildingDetailsPanelBehaviour)
    {
        HideTutorial();
    }
}
