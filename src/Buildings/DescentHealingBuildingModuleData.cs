/*
 * Runtime data for a descent healing module, carrying a flat bonus (5 by default) and a
 * multiplicative bonus (0.1 by default). Both fields are serialized, so each copy made from the
 * holder's template carries the values set on that template. The typed holder is cached or looked
 * up by ID as in the other module data types.
 */
using System;
using UnityEngine;

namespace Buildings
{
    [Serializable]
    public class DescentHealingBuildingModuleData : BaseBuildingModuleData
    {
        public int BonusHealingFlat = 5;
        public float BonusHealingMultiplicative = 0.1f;

        public DescentHealingBuildingModuleDataHolder DataHolder
        {
            get { return _buildingModuleDataHolder ?? (_buildingModuleDataHolder = GenericDataHolder as DescentHealingBuildingModuleDataHolder); }
        }
        
        [NonSerialized] private DescentHealingBuildingModuleDataHolder _buildingModuleDataHolder;
        
        public DescentHealingBuildingModuleData(string id, DescentHealingBuildingModuleDataHolder moduleDataHolder) : base(id, moduleDataHolder)
        {
            _id = id;
            _buildingModuleDataHolder = moduleDataHolder;
        }
    }
}
