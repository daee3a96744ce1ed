/*
 * Runtime data for a hero Damned unlock module, adding access to the target hero. TargetHeroData
 * reads the Hero from the holder's TargetHeroDataHolder and gives null when that reference is
 * unset. The holder itself is cached after its first lookup by ID.
 */
using System;
using CoreGame.Data.Characters;
using UnityEngine;

namespace Buildings
{
    [Serializable]
    public class HeroDamnedUnlockBuildingModuleData : BaseBuildingModuleData
    {
        public HeroDamnedUnlockBuildingModuleDataHolder DataHolder
        {
            get { return _buildingModuleDataHolder ?? (_buildingModuleDataHolder = GenericDataHolder as HeroDamnedUnlockBuildingModuleDataHolder); }
        }

        public Hero TargetHeroData
        {
            get { return DataHolder.TargetHeroDataHolder?.Hero; }
        }
        
        [NonSerialized] private HeroDamnedUnlockBuildingModuleDataHolder _buildingModuleDataHolder;
        
        public HeroDamnedUnlockBuildingModuleData(string id, HeroDamnedUnlockBuildingModuleDataHolder moduleDataHolder) : base(id, moduleDataHolder)
        {
            _id = id;
            _buildingModuleDataHolder = moduleDataHolder;
        }
    }
}
