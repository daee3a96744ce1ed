/*
 * Answers questions about a character's damned souls and builds their text. Domination caps how
 * many damned a character may hold. Will caps their total will cost. Adding a damned first checks
 * domination, then will, and always adds, with a flag set when a limit is hit. The forge candidate
 * list draws on the forgeable pool, which merges ids from the anvil settings with extras from
 * constructed hero-unlock buildings. It then drops damned the hero already owns, together with
 * their one-step upgrade relatives. The description methods turn each soul effect into text by
 * filling a localized format string with that effect's parameters.
 */
using Extensions;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;

public static class DamnedHelper
{
    /// <summary>
    /// Forwards to GameSettings on every read, so it always reflects the current settings object.
    /// </summary>
    public static AnvilOfSoulsSettings AnvilOfSoulsSettings => GameSettings.AnvilOfSoulsSettings;

    /// <summary>
    /// Returns true only when the damned fits both limits. Either way the damned is added to the
    /// character; the return value and the flag passed to AddDamned tell the cases apart.
    /// </summary>
    public static bool AddCharactersActiveDamnedIfPossible(CoreGame.Data.Characters.Character targetCharacter, string damnedId)
    {
        // The slot count is Domination minus ActiveDamned.Count. For example, Domination 3 with 3
        // active gives 0, which goes to the over-limit branch.
        int freeDamnedSlots = GetCharactersFreeDamnedSlotsCount(targetCharacter);
        int availableWill = GetCharactersAvailableWill(targetCharacter);
        bool withinDomination = freeDamnedSlots > 0;

        if(!withinDomination)
        {
            //Mark as true because it is not the player's choice to exceed the domination limit.
            targetCharacter.AddDamned(damnedId, true);
            return false;
        }

        var damnedHolder = Assets.Scripts.CoreGame.Data.Souls.SoulsDatabase.GetDamnedDataHolderById(damnedId);

        // Available will is Will minus the summed WillCost of the active damned. For example, Will
        // 10 with 7 used leaves 3, so a damned with WillCost 4 is added with the flag set and the
        // method returns false.
        bool canAddWithinWill = availableWill >= damnedHolder.WillCost;

        if (!canAddWithinWill)
        {
            targetCharacter.AddDamned(damnedId, true);
            return false;
        }

        targetCharacter.AddDamned(damnedId, false);
        return true;
    }

    /// <summary>
    /// Uses the campaign hero as the target.
    /// </summary>
    public static bool AddDefaultCharactersActiveDamnedIfPossible(string damnedId)
    {
        return AddCharactersActiveDamnedIfPossible(GameData.Current.CampaignData.Hero, damnedId);
    }

    /// <summary>
    /// Same as the overload above but for a given character. Note that the arguments are in the
    /// reverse order of AddCharactersActiveDamnedIfPossible.
    /// </summary>
    public static bool AddDefaultCharactersActiveDamnedIfPossible(string damnedId, CoreGame.Data.Characters.Character character)
    {
        return AddCharactersActiveDamnedIfPossible(character, damnedId);
    }

    /// <summary>
    /// Returns null for an empty collection. The strict less-than keeps the earliest holder when
    /// several share the top Value.
    /// </summary>
    public static Assets.Scripts.CoreGame.Data.Souls.SoulDataHolder GetHighestValueDamnedDataHolder(IEnumerable<Assets.Scripts.CoreGame.Data.Souls.SoulDataHolder> damnedCollection)
    {
        Assets.Scripts.CoreGame.Data.Souls.SoulDataHolder currentHighest = null;

        foreach (var damnedDataHolder in damnedCollection)
        {
            if (currentHighest == null || currentHighest.Value < damnedDataHolder.Value)
            {
                currentHighest = damnedDataHolder;
            }
        }

        return currentHighest;
    }

    /// <summary>
    /// Excludes everything GetHeroOwnedDamnedDataHolders returns, so the hero is not offered damned
    /// it owns or their direct upgrade or downgrade.
    /// </summary>
    public static List<Assets.Scripts.CoreGame.Data.Souls.SoulDataHolder> GetFilteredForgeableDamned(int soulshardsAssigned)
    {
        Assets.Scripts.CoreGame.Data.Souls.SoulDataHolder[] excludedDamned = GetHeroOwnedDamnedDataHolders();

        return GetForgeableDamned(soulshardsAssigned, excludedDamned);
    }

    /// <summary>
    /// Works in two passes. First it keeps every forgeable holder whose Value lies inclusively in a
    /// window around the shard count. If fewer than 3 result, it tops up with exact-value matches
    /// below the window. The first pass has no cap, so the result may exceed 3. Only the excluded
    /// array is checked for repeats, so a holder that appears twice in the pool can be added twice.
    /// </summary>
    public static List<Assets.Scripts.CoreGame.Data.Souls.SoulDataHolder> GetForgeableDamned(int soulshardsAssigned, Assets.Scripts.CoreGame.Data.Souls.SoulDataHolder[] excludedDamnedDataHolders)
    {
        List<Assets.Scripts.CoreGame.Data.Souls.SoulDataHolder> forgeableDamned = new List<Assets.Scripts.CoreGame.Data.Souls.SoulDataHolder>(4);

        int value = soulshardsAssigned;
        // Example: 10 shards with a min margin of 2 and a max margin of 3 gives the window 8 to
        // 13.
        int minValue = value - GameSettings.AnvilOfSoulsSettings.ForgeDamnedMinValueMargin;
        int maxValue = value + GameSettings.AnvilOfSoulsSettings.ForgeDamnedMaxValueMargin;

        foreach (var damnedDataHolder in GetForgeableDamnedDataHolders())
        {
            if (damnedDataHolder == null || damnedDataHolder.Value < minValue || damnedDataHolder.Value > maxValue || excludedDamnedDataHolders.Contains(damnedDataHolder))
            {
                continue;
            }

            forgeableDamned.Add(damnedDataHolder);
        }

        // The top-up walks downward one value at a time: 7, then 6, and so on, stopping at 3
        // results or after value 1. Values of 0 or below are never used. If minValue is 1 or less,
        // this loop does not run at all.
        for (int i = minValue - 1; i > 0 && forgeableDamned.Count < 3; i--)
        {
            // GetForgeableDamnedDataHolders is lazy, so each step re-reads the settings list and
            // the constructed buildings.
            foreach (var damnedDataHolder in GetForgeableDamnedDataHolders())
            {
                if (forgeableDamned.Count >= 3)
                {
                    break;
                }

                if(i == 0)
                {
                    break;
                }

                if (damnedDataHolder == null || damnedDataHolder.Value != i || excludedDamnedDataHolders.Contains(damnedDataHolder))
                {
                    continue;
                }

                forgeableDamned.Add(damnedDataHolder);
            }
        }

        return forgeableDamned;
    }

    /// <summary>
    /// A lazy filter with inclusive bounds. Nothing is evaluated until the caller enumerates, so
    /// the collection and the excluded array are read at that time. Null entries are dropped before
    /// the checks.
    /// </summary>
    public static IEnumerable<Assets.Scripts.CoreGame.Data.Souls.SoulDataHolder> GetDamnedWithinValueRangeFromCollection(int minValue, int maxValue, IEnumerable<Assets.Scripts.CoreGame.Data.Souls.SoulDataHolder> damnedCollection, Assets.Scripts.CoreGame.Data.Souls.SoulDataHolder[] excludedDamnedDataHolders)
    {
        foreach (var damnedDataHolder in damnedCollection.Where((damneDataHolder) => damneDataHolder != null))
        {
            if (damnedDataHolder.Value < minValue || damnedDataHolder.Value > maxValue || excludedDamnedDataHolders.Contains(damnedDataHolder))
            {
                continue;
            }

            yield return damnedDataHolder;
        }
    }

    /// <summary>
    /// For each damned the hero owns, it collects the holder itself, the holder it upgrades into,
    /// and every holder in the database that upgrades into it. This covers one step each way, not
    /// whole upgrade chains. The cost grows with owned count times database size.
    /// </summary>
    public static Assets.Scripts.CoreGame.Data.Souls.SoulDataHolder[] GetHeroOwnedDamnedDataHolders()
    {
        // Ids that do not resolve to a holder are skipped by GetSoulDataHoldersByIds.
        var campaignHeroDamned = GetSoulDataHoldersByIds(CoreGame.Characters.CharacterStatHelper.CampaignHero.AllDamned);
        var allDamnedDataHolders = Assets.Scripts.CoreGame.Data.Souls.SoulsDatabase.AllDamnedDataHolders;

        List<Assets.Scripts.CoreGame.Data.Souls.SoulDataHolder> appendedHeroOwnedDamnedDataHolders = new List<Assets.Scripts.CoreGame.Data.Souls.SoulDataHolder>(12);

        foreach(var damnedDataHolder in campaignHeroDamned)
        {
            appendedHeroOwnedDamnedDataHolders.AddExclusive(damnedDataHolder);

            if(damnedDataHolder.UpgradedDamnedDataHolder != null)
            {
                appendedHeroOwnedDamnedDataHolders.AddExclusive(damnedDataHolder.UpgradedDamnedDataHolder);
            }

            foreach(var possibleUpgradedDamnedDataHolder in allDamnedDataHolders)
            {
                // Matches holders whose upgrade target is this owned damned, which makes them its
                // predecessors.
                if(possibleUpgradedDamnedDataHolder.UpgradedDamnedId.Equals(damnedDataHolder.SoulId))
                {
                    appendedHeroOwnedDamnedDataHolders.AddExclusive(possibleUpgradedDamnedDataHolder);
                }
            }
        }

        return appendedHeroOwnedDamnedDataHolders.ToArray();
    }

    /// <summary>
    /// Lazy lookup that silently drops ids with no database entry. The output can be shorter than
    /// the input, and duplicate ids yield duplicate holders.
    /// </summary>
    public static IEnumerable<Assets.Scripts.CoreGame.Data.Souls.SoulDataHolder> GetSoulDataHoldersByIds(IEnumerable<string> damnedDataIds)
    {
        foreach(var damnedId in damnedDataIds)
        {
            var foundDamnedDataHolder = Assets.Scripts.CoreGame.Data.Souls.SoulsDatabase.GetDamnedDataHolderById(damnedId);

            if (foundDamnedDataHolder == null)
                continue;

            yield return foundDamnedDataHolder;
        }
    }

    /// <summary>
    /// Gathers the damned lists of every constructed random-damned unlock module that applies to
    /// the current hero. No de-duplication is done across modules.
    /// </summary>
    public static List<Assets.Scripts.CoreGame.Data.Souls.SoulDataHolder> GetRandomDamnedsBuildingsDataHolders()
    {
        List<Assets.Scripts.CoreGame.Data.Souls.SoulDataHolder> constructableRandomDamned = new List<Assets.Scripts.CoreGame.Data.Souls.SoulDataHolder>();

        foreach(var buildingModule in Buildings.BuildingsHelper.GetBuildingModulesDataHoldersFromConstructedBuildings<RandomDamnedUnlockBuildingModuleDataHolder>())
        {
            var hero = CampaignHelper.Hero;

            if(hero != null)
            {
                // A module is skipped only when it names a target hero and that hero's Id differs
                // from the current one. Modules with no target apply to any hero. When there is no
                // current hero, every module is included.
                if (buildingModule.TargetHeroDataHolder?.Hero != null && !buildingModule.TargetHeroDataHolder.Hero.Id.Equals(hero.Id))
                {
                    continue;
                }
            }


            foreach(var damnedDataHolder in buildingModule.Damneds)
            {
                constructableRandomDamned.Add(damnedDataHolder);
            }
        }

        return constructableRandomDamned;
    }

    /// <summary>
    /// Yields the settings-defined forgeable ids first, with unknown ids dropped, then the extra
    /// forging damned of the hero-unlock buildings that apply. Entries from buildings are not
    /// null-checked here, so callers such as GetForgeableDamned skip nulls themselves.
    /// </summary>
    public static IEnumerable<Assets.Scripts.CoreGame.Data.Souls.SoulDataHolder> GetForgeableDamnedDataHolders()
    {
        foreach(var soulId in GameSettings.AnvilOfSoulsSettings.ForgeableDamned)
        {
            var foundAdditionalDamnedDataHolder = Assets.Scripts.CoreGame.Data.Souls.SoulsDatabase.GetDamnedDataHolderById(soulId);

            if (foundAdditionalDamnedDataHolder == null)
                continue;

            yield return foundAdditionalDamnedDataHolder;
        }


        foreach(var building in Buildings.BuildingsHelper.GetBuildingModulesDataHoldersFromConstructedBuildings<Buildings.HeroDamnedUnlockBuildingModuleDataHolder>())
        {
            var hero = CampaignHelper.Hero;

            if (hero != null)
            {
                // Uses the same targeting rule as GetRandomDamnedsBuildingsDataHolders: a module
                // is excluded only when its target hero is set and differs from the current one.
                if (building.TargetHeroDataHolder?.Hero != null && !building.TargetHeroDataHolder.Hero.Id.Equals(hero.Id))
                {
                    continue;
                }
            }

            foreach(var damnedDataHolder in building.AdditionalDamnedForging)
            {
                yield return damnedDataHolder;
            }
        }
    }

    /// <summary>
    /// Works like GetForgeableDamnedDataHolders, but the settings list already holds holders rather
    /// than ids, so only nulls are filtered. The building part yields the extra reward damned.
    /// </summary>
    public static IEnumerable<Assets.Scripts.CoreGame.Data.Souls.SoulDataHolder> GetRewardableDamnedDataHolders()
    {
        foreach(var damnedDataHolder in GameSettings.RewardSettings.DamnedAllowedAsRewards)
        {
            if (damnedDataHolder == null)
                continue;

            yield return damnedDataHolder;
        }


        foreach(var building in Buildings.BuildingsHelper.GetBuildingModulesDataHoldersFromConstructedBuildings<Buildings.HeroDamnedUnlockBuildingModuleDataHolder>())
        {
            var hero = CampaignHelper.Hero;

            if (hero != null)
            {
                if (building.TargetHeroDataHolder?.Hero != null && !building.TargetHeroDataHolder.Hero.Id.Equals(hero.Id))
                {
                    continue;
                }
            }

            foreach(var additionalRewardDamnedDataHolder in building.AdditionalDamnedRewards)
            {
                yield return additionalRewardDamnedDataHolder;
            }
        }
    }

    /// <summary>
    /// A shared buffer reused by GetDamnedEffectsDescriptionTranslation. Its content is copied out
    /// with ToString before returning. GetSoulEffectDescription builds into its own instance, so
    /// calling it inside the loop does not disturb this buffer.
    /// </summary>
    private static StringBuilder _stringBuilder = new StringBuilder();

    /// <summary>
    /// A null holder gives an empty string. Otherwise each effect's text is followed by a line
    /// break, including the last one.
    /// </summary>
    public static string GetDamnedEffectsDescriptionTranslation(Assets.Scripts.CoreGame.Data.Souls.SoulDataHolder damnedDataHolder)
    {
        if (damnedDataHolder == null)
            return "";

        _stringBuilder.Clear();

        foreach (var damnedEffect in damnedDataHolder.SoulsEffects)
        {
            _stringBuilder.Append(GetSoulEffectDescription(damnedEffect)).AppendLine();
        }

        return _stringBuilder.ToString();
    }

    /// <summary>
    /// The description database supplies a format string per effect type. Each case decides which
    /// values fill its numbered placeholders, in argument order. Effect types without a case return
    /// an empty string.
    /// </summary>
    public static string GetSoulEffectDescription(SoulsEffect soulEffect)
    {
        StringBuilder appender = new StringBuilder();

        string translationBase = GameSettings.UiSettings.DamnedDescriptionDatabase.GetDescription(soulEffect.EffectType);

        switch (soulEffect.EffectType)
        {
            case Assets.Scripts.CoreGame.Enumerations.SoulEffectType.IncreaseHandSize:
                // Shows the resulting hand size rather than the bonus. For example, a base
                // HandSize of 5 with paramInt1 of 2 displays 7.
                int increasedHandSize = GameSettings.MainGameSettings.HandSize + soulEffect.paramInt1;

                appender.AppendFormat(translationBase, increasedHandSize);

                break;
            case Assets.Scripts.CoreGame.Enumerations.SoulEffectType.ReduceArmorOfBoth:
                appender.AppendFormat(translationBase, soulEffect.paramInt1);

                break;
            case Assets.Scripts.CoreGame.Enumerations.SoulEffectType.HealHpCombatStart:
                appender.AppendFormat(translationBase, soulEffect.paramInt1);

                break;
            case Assets.Scripts.CoreGame.Enumerations.SoulEffectType.HealAfterDealDmg:
                appender.AppendFormat(translationBase, soulEffect.paramInt1);

                break;
            case Assets.Scripts.CoreGame.Enumerations.SoulEffectType.ArmorLoss:
                int percentages = soulEffect.paramInt1;
                int turns = soulEffect.paramInt2;
                string statusEffectName = GameSettings.UiSettings.DescriptionDatabase.GetEffectName(soulEffect.StatusEffectType);

                // Here {0} is the percentage, {1} the number of turns, and {2} the translated
                // status effect name.
                appender.AppendFormat(translationBase, percentages, turns, statusEffectName);

                break;
            case Assets.Scripts.CoreGame.Enumerations.SoulEffectType.RegainArmorAfterReadrow:
                int armor = soulEffect.paramInt1;
                int percentagesRedrawn = soulEffect.paramInt2;

                appender.AppendFormat(translationBase, armor, percentagesRedrawn);

                break;
            case Assets.Scripts.CoreGame.Enumerations.SoulEffectType.InitialRedraw:
                appender.AppendFormat(translationBase, soulEffect.paramInt1);

                break;
            case Assets.Scripts.CoreGame.Enumerations.SoulEffectType.GainReadrawEffect:
                var abilityEffectGainRedraw = GameSettings.UiSettings.DescriptionDatabase.GetEffectName(soulEffect.StatusEffectType);

                appender.AppendFormat(translationBase, abilityEffectGainRedraw);

                break;
            case Assets.Scripts.CoreGame.Enumerations.SoulEffectType.EnemyGain:
                int armorGainPercentage = soulEffect.paramInt1;
                string gainEffectName = GameSettings.UiSettings.DescriptionDatabase.GetEffectName(soulEffect.StatusEffectType);

                appender.AppendFormat(translationBase, armorGainPercentage, gainEffectName);
                break;
            case Assets.Scripts.CoreGame.Enumerations.SoulEffectType.DmgForProfanum:
                // The arguments are passed with paramInt2 first, so {0} is the heal percentage and
                // {1} the damage from paramInt1.
                int healPercentage = soulEffect.paramInt2;
                int damage = soulEffect.paramInt1;

                appender.AppendFormat(translationBase, healPercentage, damage);
                break;
            case Assets.Scripts.CoreGame.Enumerations.SoulEffectType.DmgForDebuff:
                appender.AppendFormat(translationBase, soulEffect.paramInt1);
                break;
            case Assets.Scripts.CoreGame.Enumerations.SoulEffectType.CardForDmg:
                int cardsToBeDoubled = soulEffect.paramInt1;
                int cardDamage = soulEffect.paramInt2;
                // Resolves the card name in three steps: the double card with id paramString, then
                // the ability of its BlueAbilityId, then that ability's Name through the I2
                // localization manager.
                string cardName = I2.Loc.LocalizationManager.GetTranslation(CoreGame.Data.Ability.AbilityDatabase.GetAbilityById(DoubleCardDatabase.GetDoubleCard(soulEffect.paramString).BlueAbilityId).Name);

                appender.AppendFormat(translationBase, cardsToBeDoubled, cardDamage, cardName);

                break;
            case Assets.Scripts.CoreGame.Enumerations.SoulEffectType.RemoveDebuffAfterRedraw:
                // Appended without formatting, so the text is used exactly as stored.
                appender.Append(translationBase);

                break;
            case Assets.Scripts.CoreGame.Enumerations.SoulEffectType.StatusCardBonus:
                // Uses two separate status effects, which fill {0} and {2} around the bonus card
                // count in {1}.
                var statusCard1 = GameSettings.UiSettings.DescriptionDatabase.GetEffectName(soulEffect.StatusEffectType);
                var bonusCards = soulEffect.paramInt1;
                var statusCard2 = GameSettings.UiSettings.DescriptionDatabase.GetEffectName(soulEffect.StatusEffectType2);

                appender.AppendFormat(translationBase, statusCard1, bonusCards, statusCard2);
                break;
            case Assets.Scripts.CoreGame.Enumerations.SoulEffectType.SoulshardEffectBonus1:
                var multiplier = soulEffect.paramInt1;
                var statusEffect = GameSettings.UiSettings.DescriptionDatabase.GetEffectName(soulEffect.StatusEffectType);

                appender.AppendFormat(translationBase, multiplier, statusEffect);
                break;
            case Assets.Scripts.CoreGame.Enumerations.SoulEffectType.SoulshardEffectBonus2:
                var multiplier2 = soulEffect.paramInt1;
                var statusEffect2 = GameSettings.UiSettings.DescriptionDatabase.GetEffectName(soulEffect.StatusEffectType);

                appender.AppendFormat(translationBase, multiplier2, statusEffect2);
                break;
            case Assets.Scripts.CoreGame.Enumerations.SoulEffectType.PlayerGainStatus:
                var value = soulEffect.paramInt1;
                var effectToGain = GameSettings.UiSettings.DescriptionDatabase.GetEffectName(soulEffect.StatusEffectType);

                appender.AppendFormat(translationBase, value, effectToGain);
                break;
            case Assets.Scripts.CoreGame.Enumerations.SoulEffectType.EnemyGainReadrawEffect:
                var redrawEffect = GameSettings.UiSettings.DescriptionDatabase.GetEffectName(soulEffect.StatusEffectType);

                appender.AppendFormat(translationBase, redrawEffect);
                break;
            case Assets.Scripts.CoreGame.Enumerations.SoulEffectType.MultistrikeBonus:
                appender.AppendFormat(translationBase, soulEffect.paramInt1);
                break;
            case Assets.Scripts.CoreGame.Enumerations.SoulEffectType.StatusCardBonus2:
                // Unlike CardForDmg, the name comes directly from the ability database by the id
                // in paramString.
                var cardName2 = CoreGame.Data.Ability.AbilityDatabase.GetCardName(soulEffect.paramString);
                var possibleBonus = soulEffect.paramInt1;
                var statusEffec = GameSettings.UiSettings.DescriptionDatabase.GetEffectName(soulEffect.StatusEffectType);

                appender.AppendFormat(translationBase, cardName2, possibleBonus, statusEffec);
                break;
            case Assets.Scripts.CoreGame.Enumerations.SoulEffectType.EvokeDamage:
                // Falls back to a translated generic enemy keyword outside battle or when there is
                // no current enemy. This lets the description render on screens outside combat.
                string enemyName = "Keyword_Enemy".Translate(true);

                if (GameData.Current.BattleData != null && GameData.Current.BattleData.CurrentEnemy != null)
                {
                    enemyName = GameData.Current.BattleData.CurrentEnemy.Name.Translate();
                }

                appender.AppendFormat(translationBase, soulEffect.paramInt1, enemyName);
                break;
            case Assets.Scripts.CoreGame.Enumerations.SoulEffectType.EvokeArmor:
                // The Evoke cases that name the hero read it from the campaign data, not from the
                // battle.
                appender.AppendFormat(translationBase, soulEffect.paramInt1, GameData.Current.CampaignData.Hero.Name.Translate());
                break;
            case Assets.Scripts.CoreGame.Enumerations.SoulEffectType.EvokeStatusEffect:
                string statusEffectEvokeName = GameSettings.UiSettings.DescriptionDatabase.GetEffectName(soulEffect.StatusEffectType);
                appender.AppendFormat(translationBase, soulEffect.paramInt1, statusEffectEvokeName, GameData.Current.CampaignData.Hero.Name.Translate());
                break;
            case Assets.Scripts.CoreGame.Enumerations.SoulEffectType.EvokeHeal:
                appender.AppendFormat(translationBase, soulEffect.paramInt1, GameData.Current.CampaignData.Hero.Name.Translate());
                break;
        }

        return appender.ToString();
    }

    /// <summary>
    /// The result is negative whenever ActiveDamned holds more entries than Domination.
    /// </summary>
    public static int GetCharactersFreeDamnedSlotsCount(CoreGame.Data.Characters.Character character)
    {
        return character.Domination - character.ActiveDamned.Count;
    }

    public static int GetCharactersWillUsedByActiveDamned(CoreGame.Data.Characters.Character character)
    {
        // Looks up each active id and sums its WillCost. Repeated ids count once per occurrence.
        return character.ActiveDamned.Sum((damned) => Assets.Scripts.CoreGame.Data.Souls.SoulsDatabase.GetDamnedDataHolderById(damned).WillCost);
    }

    public static int GetCharactersAvailableWill(CoreGame.Data.Characters.Character character)
    {
        int characterWill = character.Will;
        // Repeats the same sum as GetCharactersWillUsedByActiveDamned. The result goes negative
        // when the active damned cost more than the character's Will.
        int willUsed = character.ActiveDamned.Sum((damned) => Assets.Scripts.CoreGame.Data.Souls.SoulsDatabase.GetDamnedDataHolderById(damned).WillCost);

        return characterWill - willUsed;
    }

    /// <summary>
    /// Ids without a database entry are skipped. Repeated tempered ids appear once per occurrence
    /// in ActiveDamned.
    /// </summary>
    public static List<string> GetAllTemeperedDamnedsId(CoreGame.Data.Characters.Character character)
    {
        List<string> temperedDamneds = new List<string>();

        foreach (var damnedId in character.ActiveDamned)
        {
            var damnedDataHolder = Assets.Scripts.CoreGame.Data.Souls.SoulsDatabase.GetDamnedDataHolderById(damnedId);

            if (damnedDataHolder != null && damnedDataHolder.IsTemperedDamned)
            {
                temperedDamneds.Add(damnedId);
            }
        }

        return temperedDamneds;
    }

    /// <summary>
    /// The ids are gathered into a separate list first, so ActiveDamned is not changed while it is
    /// being enumerated. A null character is a no-op.
    /// </summary>
    public static void RemoveTemperedDamneds(CoreGame.Data.Characters.Character character)
    {
        if (character == null)
            return;

        foreach (var temperedDamnedId in GetAllTemeperedDamnedsId(character))
        {
            // RemoveAll drops every copy of the id. When an id was gathered more than once, the
            // later passes find nothing left to remove.
            character.ActiveDamned.RemoveAll((id) => id == temperedDamnedId);
        }
    }
}
