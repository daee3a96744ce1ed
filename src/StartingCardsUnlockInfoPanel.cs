/*
 * Shows the cards that a hero starting-cards unlock module adds for its target hero. Double cards
 * go to the double-card display and ability cards to the half-card display. Any other module kind
 * hides both displays.
 */
using System.Collections.Generic;
using CoreGame.Data.Ability;
using UnityEngine;
using System.Linq;

public class StartingCardsUnlockInfoPanel : MonoBehaviour, IInfoPanel
{
    [SerializeField]
    private DoubleCardsCollectionDisplayManager _doubleCardsCollectionDisplayManager;

    [SerializeField]
    private HalfCardsCollectionDisplayManager _halfCardsCollectionDisplayManager;
    
    public void Initialize(Buildings.BuildingDataHolder buildingDataHolder, Buildings.BaseBuildingModuleDataHolder baseBuildingModuleDataHolder)
    {
        var heroStartingCardsUnlockBuildingModuleData = baseBuildingModuleDataHolder as Buildings.HeroStartingCardsUnlockBuildingModuleDataHolder;
        if (heroStartingCardsUnlockBuildingModuleData == null)
        {
            _doubleCardsCollectionDisplayManager.gameObject.SetActive(false);
            _halfCardsCollectionDisplayManager.gameObject.SetActive(false);
            return;
        }
        // Double-card holders are not null-filtered, unlike the ability holders below.
        var doubleCardsToGet = new List<DoubleCard>(heroStartingCardsUnlockBuildingModuleData.AdditionalStartingDoubleCardsDataHolders.Length);
        foreach (var doubleCardDataHolder in heroStartingCardsUnlockBuildingModuleData.AdditionalStartingDoubleCardsDataHolders)
        {
            doubleCardsToGet.Add(doubleCardDataHolder.DoubleCard);
        }
        // The double cards are shown before the ability list is built, so each display is filled
        // on its own.
        _doubleCardsCollectionDisplayManager.ShowDoubleCards(doubleCardsToGet, heroStartingCardsUnlockBuildingModuleData.TargetHeroDataHolder.Hero);
        var abilitiesToGet = new List<CoreGame.Data.Ability.Ability>(heroStartingCardsUnlockBuildingModuleData.AdditionalStartingCardsDataHolders.Length);
        // Null holders are skipped, and each ability is resolved again from AbilityDatabase by id
        // rather than taken from the holder as is.
        foreach (var specialCardsDataHolder in heroStartingCardsUnlockBuildingModuleData.AdditionalStartingCardsDataHolders.Where(abilityDataHolder => abilityDataHolder != null))
        {
            abilitiesToGet.Add(AbilityDatabase.GetAbilityById(specialCardsDataHolder.Ability.Id));
        }
        _halfCardsCollectionDisplayManager.ShowHalfCards(abilitiesToGet, heroStartingCardsUnlockBuildingModuleData.TargetHeroDataHolder.Hero);
    }
}
