/*
 * Reads character stats for rules and UI, adding the campaign's new-run-plus scaling to enemy
 * damage and max HP. It also derives the hero's health ratio, strength with Rage and Weak, and the
 * healing given at rest and on descent. Healing combines flat and max-HP-ratio bonuses from
 * campaign settings; descent also sums bonuses from constructed buildings, and both are capped at
 * the hero's missing health. The card enumerators yield the current hero's special or shop
 * abilities, followed by extra cards from constructed buildings. Many members read
 * GameData.Current.CampaignData, so they need an active campaign.
 */
using System.Collections.Generic;
using System.Linq;
using CoreGame.Data.Ability;
using CoreGame.Data.Characters;
using CoreGame.Data.Enumerations;
using Extensions;
using UnityEngine;

namespace CoreGame.Characters
{
    public static class CharacterStatHelper
    {
        public static Hero CampaignHero => GameData.Current.CampaignData.Hero;

        /// <summary>
        /// Extension on Character. With returnModified false the raw value comes back without
        /// new-run-plus scaling, which only Damage and MaxHp apply, and only to enemies. Stat types
        /// missing from the switch leave result at 0, and the float is truncated when cast to int.
        /// </summary>
        public static int GetStatValue(this Character character, StatType statType, bool returnModified = true)
        {
            if (character == null)
            {
                return 0;
            }

            float result = 0f;

            if (character == null)
            {
                return 0;
            }

            switch (statType)
            {
                case StatType.Accuracy:
                    result = character.Accuracy;
                    break;

                // Dodge gives 0 because result still holds its initial value.
                case StatType.Dodge:
                    return (int)result;

                case StatType.Armor:
                    result = character.CurrentArmor;
                    break;

                case StatType.Damage:
                    if (returnModified && character is Enemy)
                    {
                        // Each new-run-plus adds a flat 1 to enemy damage: attack 6 at count 2
                        // gives 8.
                        result = character.Attack + GameData.Current.CampaignData.NewRunPlusCount;
                    }
                    else
                    {
                        result = character.Attack;
                    }
                    break;

                case StatType.MaxHp:
                    result = character.MaxHp;

                    if (returnModified && character is Enemy)
                    {
                        // The bonus is MaxHp times the multiplier times the count, passed through
                        // FloorToInt. For example, MaxHp 100 with multiplier 0.1 and count 2 adds
                        // 20, giving 120. This reads CampaignData, so scaled enemy HP needs an
                        // active campaign.
                        result += (character.MaxHp * (GameSettings.DefaultCampaignSettings.AdditionalEnemyHealthMultiplierPerNewRunPlus *
                            GameData.Current.CampaignData.NewRunPlusCount)).FloorToInt();
                    }

                    break;

                case StatType.CurrentHp:
                    result = character.CurrentHp;
                    break;

                case StatType.CrytChance:
                    result = character.CrytChance;
                    break;
                case StatType.Protection:
                    result = character.Protection;
                    break;
                case StatType.Dexterity:
                    result = character.Dexterity;
                    break;
                case StatType.Will:
                    result = character.Will;
                    break;
                case StatType.Domination:
                    result = character.Domination;
                    break;
                case StatType.Slavery:
                    result = character.TemporaryDamnedsMax;
                    break;
            }

            return (int)result;
        }

        /// <summary>
        /// Uses the modified max HP and returns 0 rather than dividing by zero. Battle-start
        /// analytics turn this ratio into a percentage with two decimals.
        /// </summary>
        public static float GetHeroHealthRatio()
        {
            var currentHp = GameData.Current.CampaignData.Hero.CurrentHp;
            var maxHp = GameData.Current.CampaignData.Hero.ModifiedMaxHp;
            if (maxHp == 0) return 0;
            
            return (float)currentHp / maxHp;
        }

        public static int GetAvailableWill()
        {
            return DamnedHelper.GetCharactersAvailableWill(CampaignHero);
        }

        /// <summary>
        /// Rage adds and Weak subtracts its Value, each truncated to int, on top of the Damage stat
        /// with any enemy scaling: damage 5, Rage 2.7 and Weak 1 give 6.
        /// </summary>
        public static int GetStrength(Character character)
        {
            var rage = character.GetStatusEffect(StatusEffectType.Rage);
            var weak = character.GetStatusEffect(StatusEffectType.Weak);

            var strength = GetStatValue(character, StatType.Damage);

            if (rage != null) strength += (int)rage.Value;

            if (weak != null) strength -= (int)weak.Value;

            return strength;
        }
        
        /// <summary>
        /// The heal is a rounded share of modified max HP plus a flat bonus, then cut to what fits.
        /// For example, max 80, ratio 0.25 and flat 5 give 25; at 70 HP the 15 over the cap is
        /// removed, so this returns 10.
        /// </summary>
        public static int GetRestHealingAmount()
        {
            var hero = GameData.Current.CampaignData.Hero;

            var healingBonusFlat = GameSettings.DefaultCampaignSettings.RestHealingBonusFlat;
            var healingBonusRatio = GameSettings.DefaultCampaignSettings.RestHealingBonusRatioOfMaxHealth;
            var healing = Mathf.RoundToInt(hero.ModifiedMaxHp * healingBonusRatio) + healingBonusFlat;

            var overHealing = Mathf.Clamp(hero.CurrentHp + healing - hero.ModifiedMaxHp, 0, int.MaxValue);
            return healing - overHealing;
        }

        public static int GetDescentHealingAmount()
        {
            // Flat and ratio bonuses are summed over every descent-healing module in constructed
            // buildings and added to the settings values. With no such buildings, both sums are 0.
            var buildingModuleDataArray = Buildings.BuildingsHelper.
                                              GetBuildingModulesDataFromConstructedBuildings<Buildings.DescentHealingBuildingModuleData>();

            var hero = GameData.Current.CampaignData.Hero;
            var healingBonusFlat = GameSettings.DefaultCampaignSettings.DescentHealingBonusFlat + 
                                   buildingModuleDataArray.Sum(buildingModuleData => buildingModuleData.BonusHealingFlat);
            var healingBonusRatio = GameSettings.DefaultCampaignSettings.DescentHealingBonusRatioOfMaxHealth + 
                                    buildingModuleDataArray.Sum(buildingModuleData => buildingModuleData.BonusHealingMultiplicative);
            var healing = Mathf.RoundToInt(hero.ModifiedMaxHp * healingBonusRatio) + healingBonusFlat;

            var overHealing = Mathf.Clamp(hero.CurrentHp + healing - hero.ModifiedMaxHp, 0, int.MaxValue);
            
            return healing - overHealing;
        }
        
        /// <summary>
        /// A lazy iterator: nothing is read until it is enumerated, and each enumeration reads the
        /// current hero and buildings again. Base special abilities come first in the hero's order,
        /// then building cards, and duplicates are kept.
        /// </summary>
        public static IEnumerable<CoreGame.Data.Ability.Ability> GetSpecialCardsData()
        {
            var currentHero = CampaignHelper.Hero;

            foreach (var specialAbilityId in currentHero.SpecialAbilities)
            {
                yield return Abilities.AbilityHelper.GetAbilityById(specialAbilityId);
            }

            var heroEncounteredCards = Buildings.BuildingsHelper
                                               .GetBuildingModulesDataHoldersFromConstructedBuildings<Buildings.HeroEncounteredCardsUnlockBuildingModuleDataHolder>();
            foreach (var heroEncounteredCard in heroEncounteredCards)
            {
                // A module with no target hero applies to every hero; a module targeting a
                // different hero, compared by Id, is skipped.
                if (heroEncounteredCard.TargetHeroDataHolder != null && !heroEncounteredCard.TargetHeroDataHolder.Hero.Id.Equals(currentHero.Id))
                {
                    continue;
                }
                
                var cardDataHolders = heroEncounteredCard
                        .AdditionalSpecialCardsDataHolders.Where(
                            abilityCardDataHolder => abilityCardDataHolder != null);
                                                  
                foreach (var card in cardDataHolders)
                {
                    yield return card.Ability;
                }
            }
        }

        /// <summary>
        /// Same order and filtering as GetSpecialCardsData, but over the hero's shop ability ids
        /// and each module's additional shop cards.
        /// </summary>
        public static IEnumerable<CoreGame.Data.Ability.Ability> GetShopCardsData()
        {
            var currentHero = CampaignHelper.Hero;
            
            foreach (var id in currentHero.ShopAbilities)
            {
                yield return Abilities.AbilityHelper.GetAbilityById(id);
            }

            var heroEncounteredCards = Buildings.BuildingsHelper
                                               .GetBuildingModulesDataHoldersFromConstructedBuildings<Buildings.HeroEncounteredCardsUnlockBuildingModuleDataHolder>();
            foreach (var heroEncounteredCard in heroEncounteredCards)
            {
                if (heroEncounteredCard.TargetHeroDataHolder != null && !heroEncounteredCard.TargetHeroDataHolder.Hero.Id.Equals(currentHero.Id))
                {
                    continue;
                }
                
                var cardDataHolders = heroEncounteredCard
                        .AdditionalShopCardsDataHolders.Where(
                            abilityCardDataHolder => abilityCardDataHolder != null);
                                                  
                foreach (var card in cardDataHolders)
                {
                    yield return card.Ability;
                }
            }
        }
    }
}
