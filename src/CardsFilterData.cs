/*
 * Holds the card collection's filter toggles and tests an ability against them. A pair or triple
 * of toggles counts as unfiltered when all its members share one value, so both on and both off
 * both mean any. Otherwise the ability must match a toggle that is on. With All set, every ability
 * that is not null passes.
 */
using CoreGame.Abilities;
using CoreGame.Data.Ability;
using System;
using UnityEngine;

[Serializable]
public class CardsFilterData
{
    public bool All = true;

    public bool Innate; //bools because these are displayed as seperate filters
    public bool Acquired;

    public bool Equipped;
    public bool Unequipped;

    public bool Sacrum;
    public bool Profanum;

    public bool Common, Rare, Legendary;

    public bool Cost1, Cost2, Cost3;

    public bool AnySource => Innate == Acquired; // "all" refers to both filters are set to the same value
    public bool AnyEquipState => Equipped == Unequipped; 
    public bool AnyManaType => Sacrum == Profanum;
    /// <summary>
    /// Example: Common on with Rare and Legendary off makes AnyRarity false, so only common
    /// abilities pass rarityCondition.
    /// </summary>
    public bool AnyRarity => Common == Rare && Common == Legendary;
    public bool AnyCost => Cost1 == Cost2 && Cost1 == Cost3;

    public bool FilterAbility(Ability ability)
    {
        if (ability == null)
            return false;

        Func<bool> sourceCondition = () =>
        {
            return AnySource || (true);
        };

        Func<bool> equipStateCondition = () =>
        {
            return AnyEquipState 
                || (Equipped && AbilityHelper.IsAbilityEquipped(ability))
                || (Unequipped && !AbilityHelper.IsAbilityEquipped(ability));
        };

        Func<bool> manaTypeCondition = () =>
        {
            // Sacrum matches blue mana and Profanum matches red; any other mana type passes only
            // when both toggles agree.
            return AnyManaType
                || (ability.AbilityManaType == AbilityManaType.Blue && Sacrum)
                || (ability.AbilityManaType == AbilityManaType.Red && Profanum);
        };

        Func<bool> rarityCondition = () =>
        {
            return AnyRarity
                || (ability.RarityLevel == AbilityRarityLevel.Common && Common)
                || (ability.RarityLevel == AbilityRarityLevel.Rare && Rare)
                || (ability.RarityLevel == AbilityRarityLevel.Legendary && Legendary);
        };

        Func<bool> costCondition = () =>
        {
            // An ability whose cost is not 1, 2 or 3 fails this check whenever the cost toggles
            // differ.
            return AnyCost
                || (ability.Cost == 1 && Cost1)
                || (ability.Cost == 2 && Cost2)
                || (ability.Cost == 3 && Cost3);
        };

        


        // The conditions are lambdas, so the && chain stops at the first failing category; with
        // All set, none of them is evaluated.
        return All || (sourceCondition() && equipStateCondition() && manaTypeCondition() && rarityCondition() && costCondition());
    }


}
