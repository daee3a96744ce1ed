using System.Collections.Generic;
using System.Linq;
using Buildings;
using CoreGame.Data.Ability;

public static class CampaignMapGeneratorHelper
{
    public static CampaignMapGeneratorSettings CampaignMapGeneratorSettings => GameSettings.CampaignMapGeneratorSettings;

    /// <summary>
    /// Lazily yields every node type except Unspecified that is not locked. Lock state is checked again
    /// on each enumeration, so later construction changes the result.
    /// </summary>
    public static IEnumerable<CampaignMapNodeTypeSettings> GetUnlockedCampaignMapNodeTypesSettings()
    {
        foreach (var nodeTypeSettings in CampaignMapGeneratorSettings.NodeTypesSettings.Where(nodeTypeSettings => nodeTypeSettings.NodeType != CampaignMapNodeType.Unspecified))
        {
            if (!IsCampaignMapNodeTypeLocked(nodeTypeSettings.NodeType))
                yield return nodeTypeSettings;
        }
    }

    /// <summary>
    /// A type is locked only if it is initially locked and no constructed building module lists it
    /// as unlocked. A type not in InitiallyLockedNodeTypes is never locked.
    /// </summary>
    public static bool IsCampaignMapNodeTypeLocked(CampaignMapNodeType campaignMapNodeType)
    {
        if (CampaignMapGeneratorSettings.InitiallyLockedNodeTypes.Contains(campaignMapNodeType))
        {
            // If this node type is initially locked we need to check own buildings if it was unlocked by our faction
            foreach (var unlockedNodeType in BuildingsHelper.GetBuildingModulesDataHoldersFromConstructedBuildings<CampaignMapNodeUnlockBuildingModuleDataHolder>()
                         .SelectMany(buildingModuleDataHolder => buildingModuleDataHolder.UnlockedCampaignMapNodeTypes))
            {
                if (campaignMapNodeType == unlockedNodeType)
                    return false;
            }

            // No constructed building unlocks this type.
            return true;

        }

        return false;
    }
}
