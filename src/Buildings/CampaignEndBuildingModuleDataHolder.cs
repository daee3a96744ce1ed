/*
 * Module asset for the campaign end, with three flat changes to a resource transfer rate: one for
 * a proper retreat, one for an early retreat and one for a failed campaign, each 0.1 by default.
 * Each GetNewBuildingModuleData call returns a serialized deep copy of the embedded data template.
 */
using UnityEngine;

namespace Buildings
{
    [CreateAssetMenu(fileName = "Campaign end building module", menuName = "Data/Buildings/Modules/Campaign end", order = 1458)]
    public class CampaignEndBuildingModuleDataHolder : BaseBuildingModuleDataHolder
    {
        public CampaignEndBuildingModuleData CampaignEndBuildingModuleData;

        public float CampaignProperRetreatResourcesTransferRateFlatChange = 0.1f;
        public float CampaignEarlyRetreatResourcesTransferRateFlatChange = 0.1f;
        public float CampaignFailedResourcesTransferRateFlatChange = 0.1f;
        
        public override BaseBuildingModuleData GetNewBuildingModuleData()
        {
            return GetNewBuildingModuleData<CampaignEndBuildingModuleData>(CampaignEndBuildingModuleData);
        }
    }
}
