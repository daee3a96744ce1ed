using System.Collections.Generic;
using Assets.Scripts.CoreGame.Data.Souls;
using UnityEngine;

/// <summary>
/// Shows the damned that a random-damned unlock module lists, or hides the damned display when the
/// module is of another kind.
/// </summary>
public class RandomDamnedUnlockInfoPanel : MonoBehaviour, IInfoPanel
{
    [SerializeField]
    private DamnedCollectionDisplayManager _damnedCollectionDisplayManager;
    
    public void Initialize(Buildings.BuildingDataHolder buildingDataHolder, Buildings.BaseBuildingModuleDataHolder baseBuildingModuleDataHolder)
    {
        var randomDamnedUnlockBuildingModuleData = baseBuildingModuleDataHolder as RandomDamnedUnlockBuildingModuleDataHolder;
        if (randomDamnedUnlockBuildingModuleData == null)
        {
            _damnedCollectionDisplayManager.gameObject.SetActive(false);
            return;
        }
        // Damneds is copied into a list sized to its length with no null filtering, and then
        // shown.
        var damnedDataHolders = new List<SoulDataHolder>(randomDamnedUnlockBuildingModuleData.Damneds.Length);
        foreach (var damnedDataHolder in randomDamnedUnlockBuildingModuleData.Damneds)
        {
            damnedDataHolders.Add(damnedDataHolder);
        }
        _damnedCollectionDisplayManager.ShowDamnedCards(damnedDataHolders);
    }
}
