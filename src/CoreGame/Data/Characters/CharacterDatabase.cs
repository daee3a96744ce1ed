/*
 * Static registry that loads the data holder assets from the Unity Resources folders "Heroes" and
 * "Enemies" and indexes them by id. For each holder it also creates one shared data instance.
 * InitCharacterDatabase must run before any lookup; until it does, every getter returns null. The
 * Reference getters return that shared instance, so changes made through one caller are seen by
 * all others. The New getters build a fresh instance from the holder on each call.
 */
using System.Collections.Generic;
using UnityEngine;

namespace CoreGame.Data.Characters
{
    public static class CharacterDatabase
    {
        private static Dictionary<string, EnemyDataHolder> _enemiesIdsWithDataHolders = new Dictionary<string, EnemyDataHolder>();
        private static Dictionary<string, Enemy> _enemiesIdsWithData = new Dictionary<string, Enemy>();
        private static Dictionary<string, HeroDataHolder> _heroesIdsWithDataHolders = new Dictionary<string, HeroDataHolder>();
        private static Dictionary<string, Hero> _heroesIdsWithData = new Dictionary<string, Hero>();

        /// <summary>
        /// Absolute path built from Application.dataPath. The loading below goes through
        /// Resources.LoadAll paths instead.
        /// </summary>
        public static string DefaultEnemiesFolder => Application.dataPath + "/Data/Characters/Resources/Enemies/";

        public static IEnumerable<EnemyDataHolder> AllEnemiesDataHolders => _enemiesIdsWithDataHolders.Values;
        public static IEnumerable<Enemy> AllEnemiesData => _enemiesIdsWithData.Values;
        
        public static void InitCharacterDatabase()
        {
            InitializeHeroesDatabase();
            InitializeEnemiesDatabase();
            Debug.Log($"CharacterDatabase: {_heroesIdsWithData.Count} heroes, {_enemiesIdsWithData.Count} enemies");
        }

        private static void InitializeHeroesDatabase()
        {
            var heroes = Resources.LoadAll<HeroDataHolder>("Heroes");
            foreach (var hero in heroes)
            {
                // Assigning by indexer means a duplicate id overwrites the earlier one, so the
                // last asset loaded wins.
                _heroesIdsWithDataHolders[hero.HeroId] = hero;
                _heroesIdsWithData[hero.HeroId] = hero.CreateHeroData();
            }
        }
        
        /// <summary>
        /// Public so the enemies can be reloaded on their own. The dictionaries are not cleared, so
        /// rerunning replaces the shared Enemy instances while earlier references keep the old
        /// ones.
        /// </summary>
        public static void InitializeEnemiesDatabase()
        {
            var enemies = Resources.LoadAll<EnemyDataHolder>("Enemies");
            foreach (EnemyDataHolder enemy in enemies)
            {
                _enemiesIdsWithDataHolders[enemy.EnemyId] = enemy;
                _enemiesIdsWithData[enemy.EnemyId] = enemy.CreateEnemyData();
            }
        }

        public static Hero GetHeroDataReference(string heroId)
        {
            if (_heroesIdsWithData.ContainsKey(heroId))
            {
                return _heroesIdsWithData[heroId];
            }

            return null;
        }
        
        public static Hero GetNewHeroData(string heroId)
        {
            if (!_heroesIdsWithDataHolders.ContainsKey(heroId))
            {
                return null;
            }

            return _heroesIdsWithDataHolders[heroId].CreateHeroData();
        }

        public static HeroDataHolder GetHeroDataHolder(string heroId)
        {
            // Leaves result null for an unknown id. As in every getter here, a null id makes
            // Dictionary throw ArgumentNullException.
            _heroesIdsWithDataHolders.TryGetValue(heroId, out var result);
            return result;
        }

        public static Enemy GetEnemyDataReference(string enemyId)
        {
            if (_enemiesIdsWithData.ContainsKey(enemyId))
            {
                return _enemiesIdsWithData[enemyId];
            }
            
            return null;
        }
        
        public static Enemy GetNewEnemyData(string enemyId)
        {
            if (!_enemiesIdsWithDataHolders.ContainsKey(enemyId))
            {
                return null;
            }

            return _enemiesIdsWithDataHolders[enemyId].CreateEnemyData();
        }

        public static EnemyDataHolder GetEnemyDataHolder(string enemyId)
        {
            if (_enemiesIdsWithDataHolders.ContainsKey(enemyId))
            {
                return _enemiesIdsWithDataHolders[enemyId];
            }

            return null;
        }
    }
}
