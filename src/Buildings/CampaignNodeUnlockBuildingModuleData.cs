/*
 * Runtime data for a campaign map node unlock module, exposing its holder under the concrete
 * holder type. The holder is cached in a non-serialized field; when it is absent, as after a
 * binary copy, it comes from the base class's lookup by ID, and a holder of another type gives
 * null.
 */
using System;

namespace Buildings
{
    [Serializable]
    public class CampaignNodeUnlockBuildingModuleData : BaseBuildingModuleData
    {
        public CampaignMapNodeUnlockBuildingModuleDataHolder DataHolder
        {
            get { return _buildingModuleDataHolder ?? (_buildingModuleDataHolder = GenericDataHolder as CampaignMapNodeUnlockBuildingModuleDataHolder); }
        }
        
        [NonSerialized] private CampaignMapNodeUnlockBuildingModuleDataHolder _buildingModuleDataHolder;
        
        public CampaignNodeUnlockBuildingModuleData(string id, CampaignMapNodeUnlockBuildingModuleDataHolder moduleDataHolder) : base(id, moduleDataHolder)
        {
            _id = id;
            _buildingModuleDataHolder = moduleDataHolder;
        }
    }
}
