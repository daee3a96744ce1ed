/*
 * Shows the cards that a hero encountered-cards unlock module adds, as half cards tied to the
 * module's target hero. The special-card holders are read first, then the shop-card holders, and
 * null holders are skipped. Each card is looked up in AbilityDatabase by its ability id. Any other
 * module kind hides the half-card display.
 */
using System.Collections.Generic;
using System.Linq;
using CoreGame.Data.Ability;
using UnityEngine;

public class EncounterCardsUnlockInfoPanel : MonoBehaviour, IInfoPanel
{
    [SerializeField]
    private HalfCardsCollectionDisplayManager _halfCardsCollectionDisplayManager = default;
    
    public void Initialize(Buildings.BuildingDataHolder buildingDataHolder, Buildings.BaseBuildingModuleDataHolder baseBuildingModuleDataHolder)
    {
        var heroEncounteredCardsUnlockBuildingModuleData = baseBuildingModuleDataHolder as Buildings.HeroEncounteredCardsUnlockBuildingModuleDataHolder;
        if (heroEncounteredCardsUnlockBuildingModuleData == null)
        {
            _halfCardsCollectionDisplayManager.gameObject.SetActive(false);
            return;
        }
        // The capacity counts null holders too, so it is an upper bound. For example, 3 special
        // and 2 shop holders with one null give capacity 5 and 4 abilities.
        var abilitiesToGet = new List<CoreGame.Data.Ability.Ability>(heroEncounteredCardsUnlockBuildingModuleData.AdditionalSpecialCardsDataHolders.Length + heroEncounteredCardsUnlockBuildingModuleData.AdditionalShopCardsDataHolders.Length);
        // Special cards are added before shop cards, and that is the order the display receives.
        foreach (var specialCardsDataHolder in heroEncounteredCardsUnlockBuildingModuleData.AdditionalSpecialCardsDataHolders.Where(abilityDataHolder => abilityDataHolder != null))
        {
            abilitiesToGet.Add(AbilityDatabase.GetAbilityById(specialCardsDataHolder.Ability.Id));
        }
        foreach (var shopCardsDataHolder in heroEncounteredCardsUnlockBuildingModuleData.AdditionalShopCardsDataHolders.Where(abilityDataHolder => abilityDataHolder != null))
        {
            abilitiesToGet.Add(AbilityDatabase.GetAbilityById(shopCardsDataHolder.Ability.Id));
        }
        _halfCardsCollectionDisplayManager.ShowHalfCards(abilitiesToGet, heroEncounteredCardsUnlockBuildingModuleData.TargetHeroDataHolder.Hero);
    }
}
