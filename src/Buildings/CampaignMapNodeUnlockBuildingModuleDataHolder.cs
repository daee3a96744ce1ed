/*
 * Module asset listing the campaign map node types a building unlocks, with an embedded data
 * template deep-copied on each GetNewBuildingModuleData call. The node type list stays on the
 * asset; runtime data reads it through its typed DataHolder.
 */
using UnityEngine;

namespace Buildings
{
    [CreateAssetMenu(fileName = "Campaign map node unlock building module", menuName = "Data/Buildings/Modules/Campaign map node unlock", order = 1459)]
    public class CampaignMapNodeUnlockBuildingModuleDataHolder : BaseBuildingModuleDataHolder
    {
        public CampaignNodeUnlockBuildingModuleData CampaignMapNodeUnlockBuildingModuleData;
        
        public CampaignMapNodeType[] UnlockedCampaignMapNodeTypes = new CampaignMapNodeType[0];

        public override BaseBuildingModuleData GetNewBuildingModuleData()
        {
            return GetNewBuildingModuleData<CampaignNodeUnlockBuildingModuleData>(CampaignMapNodeUnlockBuildingModuleData);
        }
    }
}
