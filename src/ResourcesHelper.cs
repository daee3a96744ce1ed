/*
 * Routes reads and writes of player resources to the right store. Obols and Soulshards live in the
 * current campaign's data; every other type is kept in meta progression at the main base, with a
 * campaign-side tally in MetaResourcesCollected. It scales rewards by a per New Run Plus
 * multiplier and, at campaign end, moves the collected meta resources to the base at a rate chosen
 * by how the campaign ended and adjusted by constructed buildings. Campaign and profile data are
 * fetched through static accessors on every use.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Buildings;
using Extensions;
using System;

/// <summary>
/// Main class providing utility methods etc related to resources.
/// </summary>
public static class ResourcesHelper
{
    /// <summary>
    /// Read on each access, so it follows whatever profile instance is current.
    /// </summary>
    public static PlayerMetaProgressionData PlayerMetaProgressionData => PlayerProfileData.Instance.PlayerMetaProgressionData;
    /// <summary>
    /// Includes Undefined and Unspecified; AllSpecifiedResourceTypes leaves them out.
    /// </summary>
    public static IEnumerable<ResourceType> AllResourceTypes => (ResourceType[]) Enum.GetValues(typeof(ResourceType));

    public static IEnumerable<ResourceType> AllSpecifiedResourceTypes
    {
        get
        {
            return ((ResourceType[]) Enum.GetValues(typeof(ResourceType))).Where(resourceType => resourceType != ResourceType.Undefined
                                                                                                 && resourceType != ResourceType.Unspecified);
        }
    }
    public static IEnumerable<ResourceType> AllCampaignResourceTypes
    {
        get
        {
            // Only the two types that CampaignData holds directly.
            return ((ResourceType[])Enum.GetValues(typeof(ResourceType))).Where(resourceType => resourceType == ResourceType.Obols || resourceType == ResourceType.Soulshards);
        }
    }
    public static IEnumerable<ResourceType> AllMetaResourceTypes
    {
        get
        {
            // The specified types other than Obols and Soulshards, which go through meta
            // progression and MetaResourcesCollected.
            return ((ResourceType[])Enum.GetValues(typeof(ResourceType))).Where(resourceType => resourceType != ResourceType.Undefined && resourceType != ResourceType.Unspecified
                && resourceType != ResourceType.Obols && resourceType != ResourceType.Soulshards);
        }
    }

    public static CampaignData CampaignData => GameData.Current.CampaignData;

    /// <summary>
    /// Use this to add or decrease a resource amount in the current main progression data.
    /// </summary>
    public static void ChangeResource(ResourceType resourceType, int resourceAmountChange)
    {
        // Obols and Soulshards change the running campaign's totals; any other type, Undefined
        // included, is passed on to meta progression.
        if (resourceType == ResourceType.Obols)
        {
            CampaignData.AddObols(resourceAmountChange);
            return;
        }

        if (resourceType == ResourceType.Soulshards)
        {
            CampaignData.AddSoulshards(resourceAmountChange);
            return;
        }

        PlayerMetaProgressionData.ChangeResourceAmount(resourceType, resourceAmountChange);
    }
    public static void ChangeResource(ResourceTypeAmount resourceAmount)
    {
        ChangeResource(resourceAmount.Type, resourceAmount.Amount);
    }

    /// <summary>
    /// Use this to set a resource to a specific value in the main progression data.
    /// </summary>
    public static void SetResource(ResourceType resourceType, int resourceAmount)
    {
        // Same routing as ChangeResource, but it replaces the amount instead of adding to it.
        if (resourceType == ResourceType.Obols)
        {
            CampaignData.SetObols(resourceAmount);
            return;
        }

        if (resourceType == ResourceType.Soulshards)
        {
            CampaignData.SetSoulshards(resourceAmount);
            return;
        }

        PlayerMetaProgressionData.SetResource(resourceType, resourceAmount);
    }

    /// <summary>
    /// Use this to add resources to the key or campaign progression data.
    /// </summary>
    public static void AddCampaignResource(ResourceTypeAmount resourceAmount, bool applyNewRunPlusModifier)
    {
        float modifier = 1f;
        if (applyNewRunPlusModifier)
        {
            if (GameData.Current?.CampaignData != null)
            {
                // The modifier is 1 plus the per New Run Plus multiplier times the New Run Plus
                // count; with a multiplier of 0.25 and a count of 2 it is 1.5. Without a current
                // campaign it stays 1.
                modifier += GameSettings.DefaultCampaignSettings.AdditionalResourcesMultiplierPerNewRunPlus * GameData.Current.CampaignData.NewRunPlusCount;
            }
        }
        // The scaled float is turned into an int through FloorToInt.
        var amountToChange = (resourceAmount.Amount * modifier).FloorToInt();

        if (resourceAmount.Type == ResourceType.Obols)
        {
            CampaignData.AddObols(amountToChange);
            return;
        }
        if (resourceAmount.Type == ResourceType.Soulshards)
        {
            CampaignData.AddSoulshards(amountToChange);
            return;
        }

        // Meta types are not given to the base here; they build up in the campaign's
        // MetaResourcesCollected until TransferCampaignResourcesToMainBase moves them.
        CampaignData.MetaResourcesCollected[resourceAmount.Type] += amountToChange;
    }

    /// <summary>
    /// Use this to set a resource to a specific value in the campaign progression data.
    /// </summary>
    public static void SetCampaignResource(ResourceTypeAmount resourceAmount)
    {
        if (resourceAmount.Type == ResourceType.Obols)
        {
            CampaignData.SetObols(resourceAmount.Amount);
            return;
        }
        if (resourceAmount.Type == ResourceType.Soulshards)
        {
            CampaignData.SetSoulshards(resourceAmount.Amount);
            return;
        }

        // Only the campaign tally changes; the amount at the base is untouched.
        CampaignData.MetaResourcesCollected[resourceAmount.Type] = resourceAmount.Amount;
    }

    /// <summary>
    /// Use this at the end of the campaign.
    /// </summary>
    public static void TransferCampaignResourcesToMainBase(CampaignEndType campaignEndType)
    {
        // This rate has already been clamped to the range 0 to 1.
        float campaignResourceTransferRate = GetCampaignEndResourcesTransferRate(campaignEndType);

        foreach (var resource in CampaignData.MetaResourcesCollected.AllMetaResources)
        {
            // Each amount is scaled and rounded down before reaching the base: 7 Skulls at a 0.5
            // rate add Mathf.FloorToInt(3.5) = 3.
            ChangeResource(resource.Type, Mathf.FloorToInt(resource.Amount * campaignResourceTransferRate));
        }

        LogResourcesOnChange(campaignEndType);
    }

    public static int GetModifiedBattleRewardResourceAmount(BattleRewardData battleRewardData, ResourceType resourceType)
    {
        // Same New Run Plus scaling as AddCampaignResource, but always applied, and no stored data
        // is changed.
        float modifier = 1f;
        if (GameData.Current?.CampaignData != null)
        {
            modifier += GameSettings.DefaultCampaignSettings.AdditionalResourcesMultiplierPerNewRunPlus * GameData.Current.CampaignData.NewRunPlusCount;
        }

        // The reward data is indexed by resource type to get the base amount before scaling.
        return (battleRewardData[resourceType] * modifier).FloorToInt();
    }

    #region Campaign resources change

    private static void LogResourcesOnChange(CampaignEndType campaignEndType)
    {
        // Failure gets the after-death heading; every other end type gets the return-to-hub
        // heading, which includes the hero's current HP.
        switch (campaignEndType)
        {
            case CampaignEndType.Failure:
                LogToFile.WriteResourcesLog("ResourcesAfterDeath (available during campaing / available at base):");
                break;
            default:
                LogToFile.WriteResourcesLog($"ResourcesAfterReturnToHub (HP: {CampaignHelper.Hero.CurrentHp}; available during campaing / available at base):");
                break;
        }
    }

    public static float GetCampaignEndResourcesTransferRate(CampaignEndType campaignResultType)
    {
        // Any end type not listed falls back to the failure rate.
        var totalTransferRate = campaignResultType switch
        {
            CampaignEndType.Success => GetCampaignSuccessResourcesTransferRate(),
            CampaignEndType.ProperRetreat => GetCampaignProperRetreatResourcesTransferRate(),
            CampaignEndType.EarlyRetreat => GetCampaignEarlyRetreatResourcesTransferRate(),
            CampaignEndType.Failure => GetCampaignFailureResourcesTransferRate(),
            _ => GetCampaignFailureResourcesTransferRate()
        };

        // Clamping keeps building bonuses from pushing the rate below 0 or above 1; for example, a
        // base of 0.8 plus 0.3 from buildings gives 1.
        return Mathf.Clamp01(totalTransferRate);
    }

    private static float GetCampaignSuccessResourcesTransferRate()
    {
        // A successful campaign transfers everything, and buildings have no effect on it.
        return 1;
    }

    private static float GetCampaignProperRetreatResourcesTransferRate()
    {
        // A base rate from main game settings plus the sum of the matching flat change over every
        // CampaignEndBuildingModuleDataHolder of constructed buildings; a base of 0.5 with two
        // modules of +0.1 gives 0.7 before clamping.
        var baseRate = GameSettings.MainGameSettings.CampaignProperRetreatBaseResourcesTransferRate;

        var flatChangeSum = 0f;
        // Get all flat changes given by constructed buildings upgrades
        foreach (var buildingModuleData in BuildingsHelper.GetBuildingModulesDataHoldersFromConstructedBuildings<CampaignEndBuildingModuleDataHolder>())
        {
            flatChangeSum += buildingModuleData.CampaignProperRetreatResourcesTransferRateFlatChange;
        }

        return baseRate + flatChangeSum;
    }

    private static float GetCampaignEarlyRetreatResourcesTransferRate()
    {
        // Same pattern, using the early retreat base rate and flat change.
        var baseRate = GameSettings.MainGameSettings.CampaignEarlyRetreatBaseResourcesTransferRate;

        var flatChangeSum = 0f;
        // Get all flat changes given by constructed buildings upgrades
        foreach (var buildingModuleData in BuildingsHelper.GetBuildingModulesDataHoldersFromConstructedBuildings<CampaignEndBuildingModuleDataHolder>())
        {
            flatChangeSum += buildingModuleData.CampaignEarlyRetreatResourcesTransferRateFlatChange;
        }

        return baseRate + flatChangeSum;
    }

    private static float GetCampaignFailureResourcesTransferRate()
    {
        // Same pattern, using the failed campaign base rate and flat change; unknown end types
        // also use this rate.
        var baseRate = GameSettings.MainGameSettings.CampaignFailedBaseResourcesTransferRate;

        var flatChangeSum = 0f;
        // Get all flat changes given by constructed buildings upgrades
        foreach (var buildingModuleData in BuildingsHelper.GetBuildingModulesDataHoldersFromConstructedBuildings<CampaignEndBuildingModuleDataHolder>())
        {
            flatChangeSum += buildingModuleData.CampaignFailedResourcesTransferRateFlatChange;
        }

        return baseRate + flatChangeSum;
    }
    #endregion

    public static int GetCampaignCurrentResourceAmount(ResourceType resourceType)
    {
        var resourceData = CampaignData.MetaResourcesCollected;
        // Obols and Soulshards come from the campaign totals and the other listed types from the
        // campaign's collected tally; any other type, such as Undefined, reads 0.
        return resourceType switch
        {
            ResourceType.Obols => CampaignData.Obols,
            ResourceType.Soulshards => CampaignData.Soulshards,
            ResourceType.Skulls => resourceData.Skulls,
            ResourceType.Filth => resourceData.Filth,
            ResourceType.Desires => resourceData.Desires,
            ResourceType.Idols => resourceData.Idols,
            ResourceType.Relics => resourceData.Relics,
            _ => 0,
        };
    }

    public static int GetMainBaseCurrentResourceAmount(ResourceType resourceType)
    {
        var resourceData = PlayerProfileData.Instance.PlayerMetaProgressionData.MetaResources;
        // Obols and Soulshards are not stored at the base, so for them this reports what a new
        // campaign would start with.
        return resourceType switch
        {
            ResourceType.Obols => GetCampaignStartingResource(resourceType),
            ResourceType.Soulshards => GetCampaignStartingResource(resourceType),
            ResourceType.Skulls => resourceData.Skulls,
            ResourceType.Filth => resourceData.Filth,
            ResourceType.Desires => resourceData.Desires,
            ResourceType.Idols => resourceData.Idols,
            ResourceType.Relics => resourceData.Relics,
            _ => 0,
        };
    }

    public static int GetCampaignStartingResource(ResourceType resourceType)
    {
        // The settings value plus each bonus from StartingResourcesBuildingModuleData of
        // constructed buildings; 100 initial Obols with bonuses of 20 and 30 gives 150. Other
        // types return 0.
        var amount = resourceType switch
        {
            ResourceType.Obols => GameSettings.MainGameSettings.InitialObols,
            ResourceType.Soulshards => GameSettings.MainGameSettings.InitialSoulshard,
            _ => 0,
        };

        switch (resourceType)
        {
            case ResourceType.Obols:
                foreach (var buildingModuleData in BuildingsHelper.GetBuildingModulesDataFromConstructedBuildings<StartingResourcesBuildingModuleData>())
                {
                    amount += buildingModuleData.BonusStartingObols;
                }
                break;
            case ResourceType.Soulshards:
                foreach (var buildingModuleData in BuildingsHelper.GetBuildingModulesDataFromConstructedBuildings<StartingResourcesBuildingModuleData>())
                {
                    amount += buildingModuleData.BonusStartingSoulshards;
                }
                break;
        }

        return amount;
    }
}
