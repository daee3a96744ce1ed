/*
 * Defines a building module that lists sin types to unlock, together with the Create-menu asset
 * that holds it. The asset keeps its module object as a public serialized field, so the sin list
 * is edited on the asset, and passes that object to the inherited generic
 * GetNewBuildingModuleData. The module keeps a typed back-reference to its asset, cast lazily from
 * GenericDataHolder while unset.
 */
using System;
using UnityEngine;

namespace Buildings
{
    [Serializable]
    public class SinUnlockBuildingModuleData : BaseBuildingModuleData
    {
        public SinType[] SinTypesToUnlock;
        
        [NonSerialized]
        private SinUnlockBuildingModuleDataHolder _buildingModuleDataHolder;

        /// <summary>
        /// The result of the cast is cached on first read; it is null if GenericDataHolder is a
        /// different asset type.
        /// </summary>
        public SinUnlockBuildingModuleDataHolder DataHolder =>
            _buildingModuleDataHolder ??=
                GenericDataHolder as SinUnlockBuildingModuleDataHolder;

        public SinUnlockBuildingModuleData(
            string id,
            SinUnlockBuildingModuleDataHolder moduleDataHolder) : base(
            id,
            moduleDataHolder)
        {
            _id = id;
            _buildingModuleDataHolder = moduleDataHolder;
        }
    }
    
    [CreateAssetMenu(fileName = "Sin unlock building module",
        menuName = "Data/Buildings/Modules/Sin unlock", order = 1452)]
    public class SinUnlockBuildingModuleDataHolder : BaseBuildingModuleDataHolder
    {
        public SinUnlockBuildingModuleData SinUnlockBuildingModuleData;
        
        public override BaseBuildingModuleData GetNewBuildingModuleData()
        {
            return GetNewBuildingModuleData<SinUnlockBuildingModuleData>(SinUnlockBuildingModuleData);
        }
    }
}
