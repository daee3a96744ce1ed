/*
 * Shows a building's construction requirements as three compact icons, for resources, required
 * buildings and enemy defeats, each with a hover tooltip. Awake hides all three and subscribes to
 * their pointer enter and exit events. UpdateRequirementsDisplay stores the holder and either
 * hides everything or lets each per-kind method show its icon only when that kind of requirement
 * exists, coloured with the positive or negative UI colour. The hover handlers read the stored
 * holder, so they show data from the most recent update, and pointer exit on any icon hides the
 * shared global tooltip.
 */
using System.Linq;
using System.Text;
using Buildings;
using Extensions;
using UnityEngine;
using UnityEngine.UI;

public class BuildingConstructionRequirementsCompactDisplayBehaviour : MonoBehaviour
{
    [SerializeField]
    private Image _resourcesRequirementsIcon;
    [SerializeField]
    private Image _buildingsRequirementsIcon;
    [SerializeField]
    private Image _enemiesRequirementsIcon;

    [SerializeField]
    private UiEventsPropagator _resourcesRequirementsUiEventsPropagator;
    [SerializeField]
    private UiEventsPropagator _buildingsRequirementsUiEventsPropagator;
    [SerializeField]
    private UiEventsPropagator _enemiesRequirementsUiEventsPropagator;


    /// <summary>
    /// Last holder passed to UpdateRequirementsDisplay; the tooltip handlers build their text from
    /// it rather than from the icon colours.
    /// </summary>
    private BuildingDataHolder _buildingDataHolder;

    /// <summary>
    /// Read from GameSettings on every access, so a changed setting applies at the next update or
    /// hover.
    /// </summary>
    private Color NegativeColor => GameSettings.UiSettings.NegativeColor;
    private Color PositiveColor => GameSettings.UiSettings.PositiveColor;


    private void Awake()
    {
        _resourcesRequirementsUiEventsPropagator.gameObject.SetActive(false);
        _buildingsRequirementsUiEventsPropagator.gameObject.SetActive(false);
        _enemiesRequirementsUiEventsPropagator.gameObject.SetActive(false);

        _resourcesRequirementsUiEventsPropagator.OnPointerEntered += ResourcesRequirementsUiEventsPropagatorOnPointerEntered;
        _resourcesRequirementsUiEventsPropagator.OnPointerExited += UiEventsPropagatorOnGlobalToolpitHide;
        _buildingsRequirementsUiEventsPropagator.OnPointerEntered += BuildingsRequirementsUiEventsPropagatorOnPointerEntered;
        _buildingsRequirementsUiEventsPropagator.OnPointerExited += UiEventsPropagatorOnGlobalToolpitHide;
        _enemiesRequirementsUiEventsPropagator.OnPointerEntered += EnemiesRequirementsUiEventsPropagatorOnPointerEntered;
        _enemiesRequirementsUiEventsPropagator.OnPointerExited += UiEventsPropagatorOnGlobalToolpitHide;
    }

    public void UpdateRequirementsDisplay(BuildingDataHolder buildingDataHolder, bool isBuilt)
    {
        _buildingDataHolder = buildingDataHolder;

        // The non-short-circuit | evaluates both bools and gives the same outcome as ||. A built
        // building hides every icon even though its holder is still stored.
        if (_buildingDataHolder == null | isBuilt)
        {
            _resourcesRequirementsUiEventsPropagator.gameObject.SetActive(false);
            _buildingsRequirementsUiEventsPropagator.gameObject.SetActive(false);
            _enemiesRequirementsUiEventsPropagator.gameObject.SetActive(false);
            return;
        }

        UpdateResourcesRequirementsDetails(_buildingDataHolder);
        UpdateBuildingsRequirementsDetails(_buildingDataHolder);
        UpdateEnemiesRequirementsDetails(_buildingDataHolder);
    }


    private void UpdateResourcesRequirementsDetails(BuildingDataHolder buildingDataHolder)
    {
        // The resource icon appears only when the cost has any resource; its colour then comes
        // from BuildingsHelper.CanAffordBuilding, not from a per-resource check.
        var anyResourcesRequirements = buildingDataHolder.ConstructionCost.AnyResource;
        _resourcesRequirementsUiEventsPropagator.gameObject.SetActive(anyResourcesRequirements);
        if (anyResourcesRequirements)
        {
            var canAffordBuilding = BuildingsHelper.CanAffordBuilding(buildingDataHolder);
            _resourcesRequirementsIcon.color = canAffordBuilding ? PositiveColor : NegativeColor;
        }
    }

    private void UpdateBuildingsRequirementsDetails(BuildingDataHolder buildingDataHolder)
    {
        var anyBuildingRequirements = buildingDataHolder.RequiredBuildingDataHolders.Count() > 0;
        _buildingsRequirementsUiEventsPropagator.gameObject.SetActive(anyBuildingRequirements);
        if (anyBuildingRequirements)
        {
            // Positive only when every required holder passes
            // PlayerProfileHelper.IsBuildingConstructed; a single unbuilt one turns the icon
            // negative.
            var allRequiredBuildingsAreConstructed = buildingDataHolder.RequiredBuildingDataHolders.All(PlayerProfileHelper.IsBuildingConstructed);
            _buildingsRequirementsIcon.color = allRequiredBuildingsAreConstructed ? PositiveColor : NegativeColor;
        }
    }

    private void UpdateEnemiesRequirementsDetails(BuildingDataHolder buildingDataHolder)
    {
        var anyEnemiesRequirements = buildingDataHolder.RequiredEnemiesDefeats.Count() > 0;
        _enemiesRequirementsUiEventsPropagator.gameObject.SetActive(anyEnemiesRequirements);
        if (anyEnemiesRequirements)
        {
            // Null entries are skipped here, and each remaining one needs kills for its EnemyId of
            // at least Value: Value 5 with 5 kills passes, with 4 it fails. Because Count() in the
            // check above includes nulls, a list holding only nulls shows the icon, and All over
            // the empty filtered set colours it positive.
            var allRequiredEnemiesWereDefeated = buildingDataHolder.RequiredEnemiesDefeats.Where(enemyRequiredDefeats => enemyRequiredDefeats != null).All(enemyRequiredDefeats => enemyRequiredDefeats.Value <= PlayerProfileHelper.GetEnemyKillsCount(enemyRequiredDefeats.EnemyDataHolder.EnemyId));
            _enemiesRequirementsIcon.color = allRequiredEnemiesWereDefeated ? PositiveColor : NegativeColor;
        }
    }

    private void ResourcesRequirementsUiEventsPropagatorOnPointerEntered(GameObject a)
    {
        // Translated header followed by the cost text built against the player's meta resources,
        // passing NegativeColor and white, with entries joined by newlines.
        var tooltipText = GameSettings.MainBaseSettings.ResourcesRequirementsTooltipTranslationKey.Translate()
            + _buildingDataHolder.ConstructionCost.GetTextWithIconsColored(ResourcesHelper.PlayerMetaProgressionData.MetaResources, NegativeColor, Color.white, false, "\n");
        GlobalTooltip.ShowTooltip("", tooltipText, _resourcesRequirementsUiEventsPropagator.transform.position, _resourcesRequirementsUiEventsPropagator.transform);
    }

    private void BuildingsRequirementsUiEventsPropagatorOnPointerEntered(GameObject a)
    {
        // Starts with an empty line, then adds one line per required building, its name wrapped in
        // the positive or negative colour by construction state; the whole block is passed to
        // TranslateAndReplace.
        var enemyKillCounts = new StringBuilder();
        enemyKillCounts.AppendLine();
        foreach (var buildingDataHolder in _buildingDataHolder.RequiredBuildingDataHolders)
        {
            var color = PlayerProfileHelper.IsBuildingConstructed(buildingDataHolder) ? PositiveColor : NegativeColor;
            enemyKillCounts.AppendLine(buildingDataHolder.TemporaryBuildingData.Name.WrapInColorTag(color));
        }

        var tooltipText = GameSettings.MainBaseSettings.BuildingRequirementsTooltipTranslationKey.TranslateAndReplace(enemyKillCounts.ToString());
        GlobalTooltip.ShowTooltip("", tooltipText, _buildingsRequirementsUiEventsPropagator.transform.position, _buildingsRequirementsUiEventsPropagator.transform);
    }

    private void EnemiesRequirementsUiEventsPropagatorOnPointerEntered(GameObject a)
    {
        var enemyKillCounts = new StringBuilder();
        enemyKillCounts.AppendLine();
        foreach (var enemyRequiredDefeats in _buildingDataHolder.RequiredEnemiesDefeats)
        {
            // Each line reads name - kills / required, e.g. 3 / 5 in the negative colour, 5 / 5 or
            // 7 / 5 in the positive one.
            var killsCount = PlayerProfileHelper.GetEnemyKillsCount(enemyRequiredDefeats.EnemyDataHolder.EnemyId);
            var color = enemyRequiredDefeats.Value <= killsCount ? PositiveColor : NegativeColor;
            enemyKillCounts.AppendLine($"{enemyRequiredDefeats.EnemyDataHolder.TemporaryEnemyData.NameLocalized} - {killsCount} / {enemyRequiredDefeats.Value}".WrapInColorTag(color));
        }

        var tooltipText = GameSettings.MainBaseSettings.EnemiesRequirementsTooltipTranslationKey.TranslateAndReplace(enemyKillCounts.ToString());
        // Unlike the other two tooltips, this one passes null instead of the propagator transform
        // as the last argument.
        GlobalTooltip.ShowTooltip("", tooltipText, _enemiesRequirementsUiEventsPropagator.transform.position, null);
    }

    /// <summary>
    /// Shared exit handler for all three icons.
    /// </summary>
    private void UiEventsPropagatorOnGlobalToolpitHide(GameObject a)
    {
        HideGlobalTooltip();
    }

    private void HideGlobalTooltip()
    {
        GlobalTooltip.HideTooltip();
    }
}
