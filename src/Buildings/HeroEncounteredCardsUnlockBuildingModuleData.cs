/*
 * Pairs a serializable runtime module with the Create-menu asset that configures it, for a module
 * naming a target hero and extra special and shop cards. The asset builds one module object,
 * caches it in a non-serialized field, and passes it to the inherited generic
 * GetNewBuildingModuleData on every call. The module keeps a typed reference to its asset and
 * falls back to casting the inherited GenericDataHolder while that reference is unset.
 */
using System;
using CoreGame.Data.Characters;
using UnityEngine;

namespace Buildings
{
    [Serializable]
    public class HeroEncounteredCardsUnlockBuildingModuleData : BaseBuildingModuleData
    {
        [NonSerialized]
        private HeroEncounteredCardsUnlockBuildingModuleDataHolder _buildingModuleDataHolder;

        /// <summary>
        /// The result of the cast is cached on first read; it is null if GenericDataHolder is a
        /// different asset type.
        /// </summary>
        public HeroEncounteredCardsUnlockBuildingModuleDataHolder DataHolder =>
            _buildingModuleDataHolder ??=
                GenericDataHolder as HeroEncounteredCardsUnlockBuildingModuleDataHolder;

        /// <summary>
        /// Null when no target hero asset is assigned.
        /// </summary>
        public Hero TargetHeroData => DataHolder.TargetHeroDataHolder?.Hero;
        
        public HeroEncounteredCardsUnlockBuildingModuleData(
            string id,
            HeroEncounteredCardsUnlockBuildingModuleDataHolder moduleDataHolder) : base(
            id,
            moduleDataHolder)
        {
            _id = id;
            _buildingModuleDataHolder = moduleDataHolder;
        }
    }

    [CreateAssetMenu(fileName = "Hero encounter cards unlock building module",
        menuName = "Data/Buildings/Modules/Hero encounter cards unlock", order = 1455)]
    public class HeroEncounteredCardsUnlockBuildingModuleDataHolder : BaseBuildingModuleDataHolder
    {
        public HeroDataHolder TargetHeroDataHolder;
        public AbilityDataHolder[] AdditionalSpecialCardsDataHolders;
        public AbilityDataHolder[] AdditionalShopCardsDataHolders;
        
        [NonSerialized]
        public HeroEncounteredCardsUnlockBuildingModuleData BuildingModuleData;
        
        public override BaseBuildingModuleData GetNewBuildingModuleData()
        {
            // Built only on the first call and reused after that; because the field is
            // non-serialized, it is not saved with the asset.
            if (BuildingModuleData == null)
            {
                BuildingModuleData = new HeroEncounteredCardsUnlockBuildingModuleData(Id, this);
            }

            return GetNewBuildingModuleData<HeroEncounteredCardsUnlockBuildingModuleData>(BuildingModuleData);
        }
    }
}
