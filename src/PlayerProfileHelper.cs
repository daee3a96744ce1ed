using System;
using System.Linq;
using Extensions;

public static class PlayerProfileHelper
{
    /// <summary>
    ///     Returns true if given Building has been constructed by player
    /// </summary>
    public static Func<Buildings.BuildingDataHolder, bool> IsBuildingConstructed => Buildings.BuildingsHelper.IsBuildingBuilt;

    /// <summary>
    ///     Returns player's constructed building of given type
    /// </summary>
    public static Func<string, Buildings.BuildingData> GetConstructedBuilding => Buildings.BuildingsHelper.GetConstructedBuilding;

    /// <summary>
    /// Returns true if a given sin is unlocked and can be played or false otherwise
    /// </summary>
    public static bool IsSinUnlocked(SinType sinType)
    {
        if (PlayerMetaProgressionData.UnlockedSins.Contains(sinType))
            return true;

        var sinUnlockBuildingModulesData = Buildings.BuildingsHelper.GetBuildingModulesDataFromConstructedBuildings<Buildings.SinUnlockBuildingModuleData>();
        return sinUnlockBuildingModulesData.Any(sinUnlockBuildingModuleData =>
            sinUnlockBuildingModuleData.SinTypesToUnlock.Contains(sinType));
    }

    /// <summary>
    ///     Add enemy to defeated enemies dictionary, counting how many times it has been defeated.
    /// </summary>
    /// <param name="enemyId"></param>
    public static void AddDefeatedEnemy(string enemyId)
    {
        // The first defeat creates the entry at 0, so after the increment it reads 1.
        if (!CurrentPlayerProfileData.PlayerMetaProgressionData.DefeatedEnemies.ContainsKey(enemyId))
            CurrentPlayerProfileData.PlayerMetaProgressionData.DefeatedEnemies[enemyId] = 0;

        CurrentPlayerProfileData.PlayerMetaProgressionData.DefeatedEnemies[enemyId]++;
    }


    /// <summary>
    /// This reads the indexer without a type check, so it relies on MetaResources answering for
    /// every queried type.
    /// </summary>
    public static bool HasEnoughMetaResource(ResourceType resourceType, int requiredResourceAmount)
    {
        return PlayerMetaProgressionData.MetaResources[resourceType] >= requiredResourceAmount;
    }

    public static bool HasEnoughMetaResource(ResourceTypeAmount requiredResourceAmount)
    {
        return PlayerMetaProgressionData.MetaResources[requiredResourceAmount.Type] >=
               requiredResourceAmount.Amount;
    }

    /// <summary>
    /// Every resource in the required collection must be covered. An empty collection passes.
    /// </summary>
    public static bool HasEnoughMetaResources(MetaResourcesCollection requiredResourcesCollection)
    {
        return requiredResourcesCollection.AllMetaResources.All(HasEnoughMetaResource);
    }

    /// <summary>
    ///     Returns information how many times player has killed given type of enemy.
    /// </summary>
    /// <param name="enemyId"></param>
    public static int GetEnemyKillsCount(string enemyId)
    {
        // A missing entry means the enemy was never defeated, so this returns 0 instead of
        // throwing.
        if (!PlayerMetaProgressionData.DefeatedEnemies.ContainsKey(enemyId))
            return 0;

        return PlayerMetaProgressionData.DefeatedEnemies[enemyId];
    }

    #region Player Data Getters

    /// <summary>
    /// Each getter below goes through PlayerProfileData.Instance, which can create a profile on
    /// demand.
    /// </summary>
    public static PlayerProfileData CurrentPlayerProfileData => PlayerProfileData.Instance;

    public static PlayerMetaProgressionData PlayerMetaProgressionData => CurrentPlayerProfileData.PlayerMetaProgressionData;

    public static TutorialsData TutorialsData => PlayerMetaProgressionData.TutorialsData;

    #endregion
}
