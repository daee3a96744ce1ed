/*
 * Module asset embedding a DescentHealingBuildingModuleData template whose bonus values are edited
 * on the asset; each GetNewBuildingModuleData call returns an independent deep copy of it.
 */
using UnityEngine;

namespace Buildings
{
    [CreateAssetMenu(fileName = "Descent healing building module", menuName = "Data/Buildings/Modules/Descent healing", order = 1454)]
    public class DescentHealingBuildingModuleDataHolder : BaseBuildingModuleDataHolder
    {
        public DescentHealingBuildingModuleData DescentHealingBuildingModuleData;
        
        public override BaseBuildingModuleData GetNewBuildingModuleData()
        {
            return GetNewBuildingModuleData<DescentHealingBuildingModuleData>(DescentHealingBuildingModuleData);
        }
    }
}
