/*
 * Defines a building module that grants bonus starting obols and soulshards, together with the
 * Create-menu asset that holds it. The asset keeps its module object as a public serialized field,
 * so both amounts are edited on the asset, and passes that object to the inherited generic
 * GetNewBuildingModuleData. The module keeps a typed back-reference to its asset, cast lazily from
 * GenericDataHolder while unset.
 */
using System;
using UnityEngine;

namespace Buildings
{
    [Serializable]
    public class StartingResourcesBuildingModuleData : BaseBuildingModuleData
    {
        public int BonusStartingObols;
        public int BonusStartingSoulshards;
        
        [NonSerialized]
        private StartingResourcesBuildingModuleDataHolder _buildingModuleDataHolder;

        /// <summary>
        /// The result of the cast is cached on first read; it is null if GenericDataHolder is a
        /// different asset type.
        /// </summary>
        public StartingResourcesBuildingModuleDataHolder DataHolder =>
            _buildingModuleDataHolder ??=
                GenericDataHolder as StartingResourcesBuildingModuleDataHolder;

        public StartingResourcesBuildingModuleData(
            string id,
            StartingResourcesBuildingModuleDataHolder moduleDataHolder) : base(
            id,
            moduleDataHolder)
        {
            _id = id;
            _buildingModuleDataHolder = moduleDataHolder;
        }
    }
    
    [CreateAssetMenu(fileName = "Campaign starting resources building module",
        menuName = "Data/Buildings/Modules/Campaign starting resources", order = 1453)]
    public class StartingResourcesBuildingModuleDataHolder : BaseBuildingModuleDataHolder
    {
        public StartingResourcesBuildingModuleData StartingResourcesBuildingModuleData;
        
        public override BaseBuildingModuleData GetNewBuildingModuleData()
        {
            return GetNewBuildingModuleData<StartingResourcesBuildingModuleData>(StartingResourcesBuildingModuleData);
        }
    }
}
