/*
 * Pairs a serializable runtime module with the Create-menu asset that configures it, for a module
 * naming a target hero and extra starting cards and double cards. The asset builds one module
 * object, caches it in a non-serialized field, and passes it to the inherited generic
 * GetNewBuildingModuleData on every call. The module keeps a typed reference to its asset and
 * falls back to casting the inherited GenericDataHolder while that reference is unset.
 */
using System;
using CoreGame.Data.Characters;
using UnityEngine;

namespace Buildings
{
    [Serializable]
    public class HeroStartingCardsUnlockBuildingModuleData : BaseBuildingModuleData
    {
        [NonSerialized]
        private HeroStartingCardsUnlockBuildingModuleDataHolder _buildingModuleDataHolder;

        /// <summary>
        /// The result of the cast is cached on first read; it is null if GenericDataHolder is a
        /// different asset type.
        /// </summary>
        public HeroStartingCardsUnlockBuildingModuleDataHolder DataHolder =>
            _buildingModuleDataHolder ??=
                GenericDataHolder as HeroStartingCardsUnlockBuildingModuleDataHolder;

        /// <summary>
        /// Null when no target hero asset is assigned.
        /// </summary>
        public Hero TargetHeroData => DataHolder.TargetHeroDataHolder?.Hero;
        
        public HeroStartingCardsUnlockBuildingModuleData(
            string id,
            HeroStartingCardsUnlockBuildingModuleDataHolder moduleDataHolder) : base(
            id,
            moduleDataHolder)
        {
            _id = id;
            _buildingModuleDataHolder = moduleDataHolder;
        }
    }

    [CreateAssetMenu(fileName = "Hero starting cards unlock building module",
        menuName = "Data/Buildings/Modules/Hero starting cards unlock", order = 1456)]
    public class HeroStartingCardsUnlockBuildingModuleDataHolder : BaseBuildingModuleDataHolder
    {
        public HeroDataHolder TargetHeroDataHolder;
        /// <summary>
        /// Both card arrays default to empty rather than null.
        /// </summary>
        public DoubleCardDataHolder[] AdditionalStartingDoubleCardsDataHolders = new DoubleCardDataHolder[0];
        public AbilityDataHolder[] AdditionalStartingCardsDataHolders = new AbilityDataHolder[0];
        
        [NonSerialized]
        public HeroStartingCardsUnlockBuildingModuleData BuildingModuleData;
        
        public override BaseBuildingModuleData GetNewBuildingModuleData()
        {
            // Built only on the first call and reused after that; because the field is
            // non-serialized, it is not saved with the asset.
            if (BuildingModuleData == null)
            {
                BuildingModuleData = new HeroStartingCardsUnlockBuildingModuleData(Id, this);
            }

            return GetNewBuildingModuleData<HeroStartingCardsUnlockBuildingModuleData>(BuildingModuleData);
        }
    }
}
