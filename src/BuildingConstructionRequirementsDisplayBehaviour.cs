/*
 * Shows a building's construction cost and requirements in detail. Resource costs are drawn as
 * pooled amount indicators, one per meta resource with a positive amount, while required buildings
 * and enemy defeats get one coloured icon each with a hover tooltip. UpdateDetails stores the
 * BuildingData and refreshes all three parts, or hides them all when given null. Tooltip handlers
 * read the stored data, so they reflect the last UpdateDetails call.
 */
using System.Linq;
using System.Text;
using Buildings;
using Extensions;
using Tools.Pooling;
using UnityEngine;
using UnityEngine.UI;

public class BuildingConstructionRequirementsDisplayBehaviour : MonoBehaviour
{
    [SerializeField]
    private Image _buildingsRequirementsIcon;
    [SerializeField]
    private Image _enemiesRequirementsIcon;
    
    [SerializeField]
    private UiEventsPropagator _buildingsRequirementsUiEventsPropagator;
    [SerializeField]
    private UiEventsPropagator _enemiesRequirementsUiEventsPropagator;
    [SerializeField]
    private Transform _resourcesIndicatorsContainer;

    [SerializeField]
    private ResourceAmountIndicatorBehaviour _resourceAmountIndicatorBehaviourPrefab;


    /// <summary>
    /// Last data from UpdateDetails; the hover handlers dereference its DataHolder.
    /// </summary>
    private BuildingData _buildingData;
    private ObjectPool<ResourceAmountIndicatorBehaviour> _resourceAmountIndicatorBehavioursPool;

    /// <summary>
    /// Colours come from GameSettings on each access, so every update picks up the current values.
    /// </summary>
    private Color NegativeColor => GameSettings.UiSettings.NegativeColor;
    private Color PositiveColor => GameSettings.UiSettings.PositiveColor;


    private void Awake()
    {
        // The pool is built in Awake, so UpdateDetails has to run after this component has awoken
        // or the pool is still null.
        _resourceAmountIndicatorBehavioursPool = new ObjectPool<ResourceAmountIndicatorBehaviour>(_resourceAmountIndicatorBehaviourPrefab,
            _resourcesIndicatorsContainer);

        _buildingsRequirementsUiEventsPropagator.gameObject.SetActive(false);
        _enemiesRequirementsUiEventsPropagator.gameObject.SetActive(false);

        _buildingsRequirementsUiEventsPropagator.OnPointerEntered += BuildingsRequirementsUiEventsPropagatorOnPointerEntered;
        _buildingsRequirementsUiEventsPropagator.OnPointerExited += UiEventsPropagatorOnGlobalToolpitHide;
        _enemiesRequirementsUiEventsPropagator.OnPointerEntered += EnemiesRequirementsUiEventsPropagatorOnPointerEntered;
        _enemiesRequirementsUiEventsPropagator.OnPointerExited += UiEventsPropagatorOnGlobalToolpitHide;
    }

    public void UpdateDetails(BuildingData buildingData)
    {
        _buildingData = buildingData;

        // BuildingDetailsPanelBehaviour passes null when cost and requirements are to be ignored;
        // this branch then clears indicators and hides both icons.
        if (_buildingData == null)
        {
            _resourceAmountIndicatorBehavioursPool.DisableAll();
            _buildingsRequirementsUiEventsPropagator.gameObject.SetActive(false);
            _enemiesRequirementsUiEventsPropagator.gameObject.SetActive(false);
            return;
        }

        UpdateResourcesCostDetails(_buildingData);
        UpdateBuildingsRequirementsDetails(_buildingData);
        UpdateEnemiesRequirementsDetails(_buildingData);
    }


    private void UpdateResourcesCostDetails(BuildingData buildingData)
    {
        // Earlier indicators are returned first so each update shows only the current building's
        // costs.
        _resourceAmountIndicatorBehavioursPool.DisableAll();
        // Costs of zero or less are skipped; e.g. a cost listing 10 of one resource and 0 of
        // another yields a single indicator.
        var buildingMetaResourceCosts = buildingData.DataHolder.ConstructionCost.AllMetaResources.Where(resourceData => resourceData.Amount > 0);

        foreach (var buildingMetaResourceCost in buildingMetaResourceCosts)
        {
            // The flag is inverted below: when the player does not have enough of that resource,
            // the indicator is marked negative.
            var playerResourceAmount = PlayerProfileHelper.HasEnoughMetaResource(buildingMetaResourceCost.Type, buildingMetaResourceCost.Amount);
            CreateResourceAmountIndicatorBehaviour(buildingMetaResourceCost.Type, buildingMetaResourceCost.Amount, !playerResourceAmount);
        }
    }

    private void UpdateBuildingsRequirementsDetails(BuildingData buildingData)
    {
        var anyBuildingRequirements = buildingData.DataHolder.RequiredBuildingDataHolders.Count() > 0;
        _buildingsRequirementsUiEventsPropagator.gameObject.SetActive(anyBuildingRequirements);
        if (anyBuildingRequirements)
        {
            // Positive only when every required holder is constructed according to
            // PlayerProfileHelper.
            var allRequiredBuildingsAreConstructed = buildingData.DataHolder.RequiredBuildingDataHolders.All(PlayerProfileHelper.IsBuildingConstructed);
            _buildingsRequirementsIcon.color = allRequiredBuildingsAreConstructed ? PositiveColor : NegativeColor;
        }
    }

    private void UpdateEnemiesRequirementsDetails(BuildingData buildingData)
    {
        // Count() counts null entries too, while the check below skips them; with only nulls the
        // icon is shown and, since All over an empty sequence is true, coloured positive. A real
        // entry with Value 5 passes at 5 or more kills.
        var anyEnemiesRequirements = buildingData.DataHolder.RequiredEnemiesDefeats.Count() > 0;
        _enemiesRequirementsUiEventsPropagator.gameObject.SetActive(anyEnemiesRequirements);
        if (anyEnemiesRequirements)
        {
            var allRequiredEnemiesWereDefeated = buildingData.DataHolder.RequiredEnemiesDefeats.Where(enemyRequiredDefeats => enemyRequiredDefeats != null).All(enemyRequiredDefeats => enemyRequiredDefeats.Value <= PlayerProfileHelper.GetEnemyKillsCount(enemyRequiredDefeats.EnemyDataHolder.EnemyId));
            _enemiesRequirementsIcon.color = allRequiredEnemiesWereDefeated ? PositiveColor : NegativeColor;
        }
    }

    private void BuildingsRequirementsUiEventsPropagatorOnPointerEntered(GameObject a)
    {
        // Blank first line, then each required building's name coloured by construction state; the
        // block goes through TranslateAndReplace.
        var enemyKillCounts = new StringBuilder();
        enemyKillCounts.AppendLine();
        foreach (var buildingDataHolder in _buildingData.DataHolder.RequiredBuildingDataHolders)
        {
            var color = PlayerProfileHelper.IsBuildingConstructed(buildingDataHolder) ? PositiveColor : NegativeColor;
            enemyKillCounts.AppendLine(buildingDataHolder.TemporaryBuildingData.Name.WrapInColorTag(color));
        }

        var tooltipText = GameSettings.MainBaseSettings.BuildingRequirementsTooltipTranslationKey.TranslateAndReplace(enemyKillCounts.ToString());
        GlobalTooltip.ShowTooltip("", tooltipText, _buildingsRequirementsUiEventsPropagator.transform.position, null);
    }

    private void EnemiesRequirementsUiEventsPropagatorOnPointerEntered(GameObject a)
    {
        var enemyKillCounts = new StringBuilder();
        enemyKillCounts.AppendLine();
        foreach (var enemyRequiredDefeats in _buildingData.DataHolder.RequiredEnemiesDefeats)
        {
            var killsCount = PlayerProfileHelper.GetEnemyKillsCount(enemyRequiredDefeats.EnemyDataHolder.EnemyId);
            var color = enemyRequiredDefeats.Value <= killsCount ? PositiveColor : NegativeColor;
            // Lines read name - kills / required, e.g. 2 / 4 shown in the negative colour.
            enemyKillCounts.AppendLine($"{enemyRequiredDefeats.EnemyDataHolder.TemporaryEnemyData.NameLocalized} - {killsCount} / {enemyRequiredDefeats.Value}".WrapInColorTag(color));
        }

        var tooltipText = GameSettings.MainBaseSettings.EnemiesRequirementsTooltipTranslationKey.TranslateAndReplace(enemyKillCounts.ToString());
        GlobalTooltip.ShowTooltip("", tooltipText, _enemiesRequirementsUiEventsPropagator.transform.position, null);
    }

    /// <summary>
    /// Pointer exit on either icon hides the shared global tooltip.
    /// </summary>
    private void UiEventsPropagatorOnGlobalToolpitHide(GameObject a)
    {
        HideGlobalTooltip();
    }

    private ResourceAmountIndicatorBehaviour CreateResourceAmountIndicatorBehaviour(ResourceType resourceType, int resourceAmount, bool negativeAmount)
    {
        var resourceAmountIndicatorBehaviour = _resourceAmountIndicatorBehavioursPool.GetPooledObject();
        // Without a shortfall default(Color) is passed; how that is rendered is up to
        // InitializeWithLocalResource.
        var textColor = negativeAmount ? GameSettings.UiSettings.NegativeColor : default;
        resourceAmountIndicatorBehaviour.InitializeWithLocalResource(resourceType, resourceAmount, textColor);

        return resourceAmountIndicatorBehaviour;
    }

    private void HideGlobalTooltip()
    {
        GlobalTooltip.HideTooltip();
    }
}
