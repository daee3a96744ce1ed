/*
 * Applies the effects of a newly constructed main-base building to meta progression and to the
 * next run's campaign. Initialize stores the progression data, the new-run game data and two
 * resource indicators, then subscribes to OnBuildingConstructed, and OnDestroy unsubscribes. For
 * each module holder on the constructed building, a sin-unlock module adds its sin types to the
 * unlocked sins. A starting-resources module resets the new run's obols and soulshards and redraws
 * the two indicators. OnDestroy dereferences the stored progression data, so Initialize has to run
 * first.
 */
using Extensions;
using UnityEngine;

public class BuildingConstructedMainBaseEffectsMonitor
{
    private PlayerMetaProgressionData _playerMetaProgressionData;
    private GameData _newRunGameData;

    private ResourceAmountIndicatorBehaviour _obolsAmountIndicatorBehaviour;
    private ResourceAmountIndicatorBehaviour _soulshardsAmountIndicatorBehaviour;

    public void Initialize(PlayerMetaProgressionData playerMetaProgressionData, GameData newRunGameData, ResourceAmountIndicatorBehaviour obolsAmountIndicatorBehaviour, ResourceAmountIndicatorBehaviour soulshardsAmountIndicatorBehaviour)
    {
        _playerMetaProgressionData = playerMetaProgressionData;
        _newRunGameData = newRunGameData;
        _obolsAmountIndicatorBehaviour = obolsAmountIndicatorBehaviour;
        _soulshardsAmountIndicatorBehaviour = soulshardsAmountIndicatorBehaviour;
        
        // Removing before adding keeps a single subscription if Initialize is called again,
        // because removing a handler that was never added leaves a C# event unchanged.
        _playerMetaProgressionData.OnBuildingConstructed -= PlayerMetaProgressionDataOnBuildingConstructed;
        _playerMetaProgressionData.OnBuildingConstructed += PlayerMetaProgressionDataOnBuildingConstructed;
    }

    private void PlayerMetaProgressionDataOnBuildingConstructed(Buildings.BuildingData constructedBuildingData)
    {
        foreach (var moduleDataHolder in constructedBuildingData.DataHolder.BuildingModuleDataHolders)
        {
            if (moduleDataHolder is Buildings.SinUnlockBuildingModuleDataHolder)
            {
                // The module data comes back through an `as` cast to the sin-unlock data type
                // before it is handed on.
                UnlockSinType(moduleDataHolder.GetNewBuildingModuleData() as Buildings.SinUnlockBuildingModuleData);
            }
            else if (moduleDataHolder is Buildings.StartingResourcesBuildingModuleDataHolder)
            {
                // Amounts come from ResourcesHelper, not from the module, so several
                // starting-resource modules on one building each just recompute the same totals.
                UpdateCampaignStartingResources(_newRunGameData.CampaignData);
            }
        }
    }

    private void UnlockSinType(Buildings.SinUnlockBuildingModuleData sinUnlockBuildingModuleData)
    {
        foreach (var sinTypeToUnlock in sinUnlockBuildingModuleData.SinTypesToUnlock)
        {
            // The Contains check keeps UnlockedSins free of duplicates, and Add's return value is
            // stored back into the property, so the collection is replaced rather than edited in
            // place.
            if (!_playerMetaProgressionData.UnlockedSins.Contains(sinTypeToUnlock))
            {
                _playerMetaProgressionData.UnlockedSins = _playerMetaProgressionData.UnlockedSins.Add(sinTypeToUnlock);
            }
        }
    }

    private void UpdateCampaignStartingResources(CampaignData campaignData)
    {
        campaignData.SetObols(ResourcesHelper.GetCampaignStartingResource(ResourceType.Obols));
        campaignData.SetSoulshards(ResourcesHelper.GetCampaignStartingResource(ResourceType.Soulshards));

        // These indicators get a one-time local value with no subscription, so they change only
        // when this method runs again.
        _obolsAmountIndicatorBehaviour.InitializeWithLocalResource(ResourceType.Obols, campaignData.Obols);
        _soulshardsAmountIndicatorBehaviour.InitializeWithLocalResource(ResourceType.Soulshards, campaignData.Soulshards);
    }

    public void OnDestroy()
    {
        _playerMetaProgressionData.OnBuildingConstructed -= PlayerMetaProgressionDataOnBuildingConstructed;
    }
}
