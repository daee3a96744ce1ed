/*
 * Info panel contract, initialized from a building and its base module holder.
 */
using Buildings;

public interface IInfoPanel
{
    void Initialize(BuildingDataHolder buildingDataHolder, BaseBuildingModuleDataHolder baseBuildingModuleDataHolder);
}
