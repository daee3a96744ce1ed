/*
 * Shows the extra damned that a hero-damned-unlock building module adds to forging, or hides the
 * damned display when the module is of any other kind.
 */
using System.Collections.Generic;
using Assets.Scripts.CoreGame.Data.Souls;
using UnityEngine;

public class DamnedUnlockInfoPanel : MonoBehaviour, IInfoPanel
{
    [SerializeField]
    private DamnedCollectionDisplayManager _damnedCollectionDisplayManager;

    public void Initialize(Buildings.BuildingDataHolder buildingDataHolder, Buildings.BaseBuildingModuleDataHolder baseBuildingModuleDataHolder)
    {
        var heroDamnedUnlockBuildingModuleData = baseBuildingModuleDataHolder as Buildings.HeroDamnedUnlockBuildingModuleDataHolder;
        if (heroDamnedUnlockBuildingModuleData == null)
        {
            _damnedCollectionDisplayManager.gameObject.SetActive(false);
            return;
        }
        // The array is copied into a list sized to its length, and entries are passed on
        // unfiltered, null ones included.
        var damnedDataHolders = new List<SoulDataHolder>(heroDamnedUnlockBuildingModuleData.AdditionalDamnedForging.Length);
        foreach (var damnedDataHolder in heroDamnedUnlockBuildingModuleData.AdditionalDamnedForging)
        {
            damnedDataHolders.Add(damnedDataHolder);
        }
        _damnedCollectionDisplayManager.ShowDamnedCards(damnedDataHolders);
    }
}
