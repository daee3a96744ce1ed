/*
 * A static registry of abilities loaded from Resources: enemy abilities from
 * Skills/EnemyAbilities, then hero abilities from Skills/HeroAbilities. All of them go into one
 * dictionary keyed by Id, and hero abilities are also kept in a list for filtering by mana type.
 * InitAbilitityDatabase must run first; before that the dictionary is empty and lookups return
 * null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CoreGame.Characters;
using Extensions;
using I2.Loc;
using UnityEngine;

namespace CoreGame.Data.Ability
{
    public static class AbilityDatabase
    {
        private static Dictionary<string, Ability> _abilityDB = new Dictionary<string, Ability>();
        private static List<Ability> _heroAbilities = new List<Ability>();

        public static List<Ability> GetAllHeroAbilities() => _heroAbilities;

        public static void InitAbilitityDatabase()
        {
            // Order matters: hero abilities load second, so a hero ability sharing an Id with an
            // enemy ability replaces it in the dictionary.
            InitEnemyAbilities();
            InitHeroAbilities();
            Debug.Log($"AbilityDatabase: {_abilityDB.Count} abilities ({_heroAbilities.Count} hero)");
        }

        private static void InitEnemyAbilities()
        {
            var enemyAbilities = Resources.LoadAll("Skills/EnemyAbilities", typeof(AbilityDataHolder)).ToList();

            foreach (var ab in enemyAbilities)
            {
                var holder = ab as AbilityDataHolder;
                AddNewAbility(holder.Ability);
            }
        }

        private static void InitHeroAbilities()
        {
            var heroAbilities = Resources.LoadAll("Skills/HeroAbilities", typeof(AbilityDataHolder)).ToList();

            foreach (var ab in heroAbilities)
            {
                var holder = ab as AbilityDataHolder;
                AddNewAbility(holder.Ability);
                _heroAbilities.Add(holder.Ability);
            }
        }


        public static void AddNewAbility(Ability ability)
        {
            if (ability == null)
            {
                return;
            }

            // Indexer assignment, so a repeated Id overwrites the earlier entry instead of
            // throwing.
            _abilityDB[ability.Id] = ability;
        }

        public static Ability GetAbilityById(string id)
        {
            if (string.IsNullOrEmpty(id))
            {
                return null;
            }

            return _abilityDB.ContainsKey(id) ? _abilityDB[id] : null;
        }

        /// <summary>
        /// When no more than abilityCount hero abilities match, all of them are returned, possibly
        /// fewer than asked. Otherwise the list goes to GetRandomElements for abilityCount picks.
        /// </summary>
        public static List<Ability> GetHeroAbilitiesByManaType(int abilityCount, AbilityManaType abilityManaType)
        {
            var heroFilteredAbilities = _heroAbilities.Where(x => 
                x.AbilityManaType == abilityManaType).ToList();

            if (heroFilteredAbilities == null)
            {
                return null;
            }

            if (heroFilteredAbilities.Count <= abilityCount)
            {
                return heroFilteredAbilities;
            }

            return heroFilteredAbilities.GetRandomElements(abilityCount);
        }
        public static string GetCardName(string id)
        {
            // The ability's Name is treated as an I2 Localization term and translated.
            return LocalizationManager.GetTranslation(AbilityDatabase.GetAbilityById(id).Name);
        }
    }
}
