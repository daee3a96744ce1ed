/*
 * Settings asset, created from the Settings/Main base menu, that holds the main base building
 * lists and the localization keys for the construction card requirement tooltips.
 */
using Buildings;
using I2.Loc;
using Tools;
using UnityEngine;

[CreateAssetMenu(fileName = "Main base settings", menuName = "Settings/Main base", order = 1230)]
public class MainBaseSettings : ScriptableObject
{
    public BuildingDataHolder[] BuildingsAvailableInGame = new BuildingDataHolder[0];

    /// <summary>
    /// As the help box states, every building listed here must also appear in
    /// BuildingsAvailableInGame.
    /// </summary>
    [HelpBox("The buildings below still need to be in the main list above", HelpBoxAttribute.MessageType.Info)]
    [NonReorderable]
    public BuildingDataHolder[] BuildingsConstructedAtTheBeginning = new BuildingDataHolder[0];
    
    [Header("Notifications")]
    [TermsPopup]
    public string ResourcesRequirementsTooltipTranslationKey = "UI/CityView_BuildingConstructionCard_ResourcesRequirementsTooltip";

    [TermsPopup]
    public string BuildingRequirementsTooltipTranslationKey = "UI/CityView_BuildingConstructionCard_BuildingRequirementsTooltip";

    [TermsPopup]
    public string EnemiesRequirementsTooltipTranslationKey = "UI/CityView_BuildingConstructionCard_EnemiesRequirementsTooltip";
}
