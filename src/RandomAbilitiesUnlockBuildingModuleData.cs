/*
 * Runtime data and editor asset for a building module that names a target hero and a pool of
 * abilities. The holder creates its runtime data once, caches it in a non-serialized field, and
 * passes that instance to the base generic GetNewBuildingModuleData on each request. The data
 * keeps a typed reference to its holder. After deserialization that reference is null, and
 * DataHolder restores it by casting GenericDataHolder.
 */
using System;
using Buildings;
using CoreGame.Data.Characters;
using UnityEngine;

[Serializable]
public class RandomAbilitiesUnlockBuildingModuleData : BaseBuildingModuleData
{
    [NonSerialized] private RandomAbilitiesUnlockBuildingModuleDataHolder _buildingModuleDataHolder;

    public RandomAbilitiesUnlockBuildingModuleDataHolder DataHolder => _buildingModuleDataHolder ??= GenericDataHolder as RandomAbilitiesUnlockBuildingModuleDataHolder;
    /// <summary>
    /// Null when no target hero holder is assigned.
    /// </summary>
    public Hero TargetHeroData => DataHolder.TargetHeroDataHolder?.Hero;

    public RandomAbilitiesUnlockBuildingModuleData(string id, RandomAbilitiesUnlockBuildingModuleDataHolder buildingModuleDataHolder) : base(id, buildingModuleDataHolder)
    {
        _id = id;
        this._buildingModuleDataHolder = buildingModuleDataHolder;
    }
}

[CreateAssetMenu(fileName = "Random Abilities building module", menuName = "Data/Buildings/Modules/Random abilities unlock", order = 1455)]
public class RandomAbilitiesUnlockBuildingModuleDataHolder : BaseBuildingModuleDataHolder
{
    public HeroDataHolder TargetHeroDataHolder;
    public AbilityDataHolder[] Abilities;
    [NonSerialized] public RandomAbilitiesUnlockBuildingModuleData BuildingModuleData;

    public override BaseBuildingModuleData GetNewBuildingModuleData()
    {
        if (BuildingModuleData == null)
        {
            BuildingModuleData = new RandomAbilitiesUnlockBuildingModuleData(Id, this);
        }

        return GetNewBuildingModuleData<RandomAbilitiesUnlockBuildingModuleData>(BuildingModuleData);
    }
}
