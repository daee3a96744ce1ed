/*
 * Module asset naming a target hero and extra soul assets for Damned forging and rewards. It has
 * no inspector-edited data template: the first GetNewBuildingModuleData call builds one from its
 * own ID and stores it, and every call returns a deep copy of that stored instance.
 */
using System;
using Assets.Scripts.CoreGame.Data.Souls;
using UnityEngine;

namespace Buildings
{
    [CreateAssetMenu(fileName = "Hero Damned unlock building module", menuName = "Data/Buildings/Modules/Hero Damned unlock", order = 1457)]
    public class HeroDamnedUnlockBuildingModuleDataHolder : BaseBuildingModuleDataHolder
    {
        public HeroDataHolder TargetHeroDataHolder;
        public SoulDataHolder[] AdditionalDamnedForging;
        public SoulDataHolder[] AdditionalDamnedRewards;

        [NonSerialized] public HeroDamnedUnlockBuildingModuleData BuildingModuleData;
        
        public override BaseBuildingModuleData GetNewBuildingModuleData()
        {
            // The stored template is not serialized, so it is null again after the asset is
            // reloaded and is rebuilt here.
            if (BuildingModuleData == null)
            {
                BuildingModuleData = new HeroDamnedUnlockBuildingModuleData(Id, this);
            }
            
            return GetNewBuildingModuleData<HeroDamnedUnlockBuildingModuleData>(BuildingModuleData);
        }
    }
}
