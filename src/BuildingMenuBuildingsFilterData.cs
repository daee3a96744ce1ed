/*
 * Holds which building filter toggles are on and decides whether one building passes them: a null
 * holder never passes, with All set every other building passes, and otherwise the building must
 * match at least one enabled category.
 */
using Buildings;

public class BuildingMenuBuildingsFilterData
{
    public bool All = true;
    public bool Buildable;
    public bool NotBuildable;
    public bool Built;

    public bool FilterBuildingData(BuildingDataHolder buildingDataHolder)
    {
        if (buildingDataHolder == null)
            return false;

        bool testBuilt = BuildingsHelper.IsBuildingBuilt(buildingDataHolder);
        bool testBuildable = !testBuilt && BuildingsHelper.CanBeBuilt(buildingDataHolder);
        if (!All &&
            !(testBuildable && Buildable) &&
            !(!testBuildable && NotBuildable) &&
            !(testBuilt && Built))
        {
            return false;
        }

        return true;
    }
}
