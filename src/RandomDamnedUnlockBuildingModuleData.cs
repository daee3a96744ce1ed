/*
 * Runtime data and editor asset for a building module that names a target hero and a pool of
 * damned soul assets. The holder builds its runtime data on the first request, keeps it in a
 * non-serialized field, and hands that same instance to the base generic GetNewBuildingModuleData
 * every time. The data's typed holder reference is not serialized. DataHolder refills it by
 * casting GenericDataHolder.
 */
using System;
using Assets.Scripts.CoreGame.Data.Souls;
using Buildings;
using CoreGame.Data.Characters;
using UnityEngine;

[Serializable]
public class RandomDamnedUnlockBuildingModuleData : BaseBuildingModuleData
{
    [NonSerialized] private RandomDamnedUnlockBuildingModuleDataHolder _buildingModuleDataHolder;

    public RandomDamnedUnlockBuildingModuleDataHolder DataHolder => _buildingModuleDataHolder ??= GenericDataHolder as RandomDamnedUnlockBuildingModuleDataHolder;
    /// <summary>
    /// Null when no target hero holder is assigned.
    /// </summary>
    public Hero TargetHeroData => DataHolder.TargetHeroDataHolder?.Hero;

    public RandomDamnedUnlockBuildingModuleData(string id, RandomDamnedUnlockBuildingModuleDataHolder buildingModuleDataHolder) : base(id, buildingModuleDataHolder)
    {
        _id = id;
        _buildingModuleDataHolder = buildingModuleDataHolder;
    }
}

[CreateAssetMenu(fileName = "Hero Random Damned unlock building module", menuName = "Data/Buildings/Modules/Hero Random Damned unlock", order = 1457)]
public class RandomDamnedUnlockBuildingModuleDataHolder : BaseBuildingModuleDataHolder
{
    public HeroDataHolder TargetHeroDataHolder;
    public SoulDataHolder[] Damneds;
    [NonSerialized] public RandomDamnedUnlockBuildingModuleData BuildingModuleData;

    public override BaseBuildingModuleData GetNewBuildingModuleData()
    {
        if (BuildingModuleData == null)
        {
            BuildingModuleData = new RandomDamnedUnlockBuildingModuleData(Id, this);
        }

        return GetNewBuildingModuleData<RandomDamnedUnlockBuildingModuleData>(BuildingModuleData);
    }
}
