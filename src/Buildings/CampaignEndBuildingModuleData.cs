/*
 * Runtime data for a campaign-end module, adding only a holder accessor typed to
 * CampaignEndBuildingModuleDataHolder. The holder is cached in a non-serialized field; after a
 * binary copy it is found again by ID through the base lookup, and a holder of another type gives
 * null.
 */
using System;

namespace Buildings
{
    [Serializable]
    public class CampaignEndBuildingModuleData : BaseBuildingModuleData
    {
        public CampaignEndBuildingModuleDataHolder DataHolder
        {
            get { return _buildingModuleDataHolder ?? (_buildingModuleDataHolder = GenericDataHolder as CampaignEndBuildingModuleDataHolder); }
        }
        
        [NonSerialized] private CampaignEndBuildingModuleDataHolder _buildingModuleDataHolder;
        
        public CampaignEndBuildingModuleData(string id, CampaignEndBuildingModuleDataHolder moduleDataHolder) : base(id, moduleDataHolder)
        {
            _id = id;
            _buildingModuleDataHolder = moduleDataHolder;
        }
    }
}
