/*
 * Static hub for building queries and actions over the game's building catalogue and the player's
 * saved progression. Catalogue lookups use two ID dictionaries built from MainBaseSettings on the
 * first lookup and reused afterwards; a third dictionary maps building IDs to NadirBuildingManager
 * instances registered at runtime. Constructed buildings come from PlayerMetaProgressionData,
 * keyed by building ID. ConstructBuilding deducts the cost, records the building, plays a sound
 * and logs the list, while CanBeBuilt and CanAffordBuilding answer the checks that can precede it.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Extensions;
using UnityEngine;

namespace Buildings
{
    public static class BuildingsHelper
    {
        public static MainBaseData MainBaseData
        {
            get { return PlayerProfileHelper.PlayerMetaProgressionData.MainBaseData; }
        }

        public static MainBaseSettings MainBaseSettings
        {
            get { return GameSettings.MainBaseSettings; }
        }

        public static PlayerMetaProgressionData PlayerMetaProgressionData
        {
            get { return PlayerProfileData.Instance.PlayerMetaProgressionData; }
        }

        public static IEnumerable<BuildingDataHolder> AllGameBuildings
        {
            // Null slots in the settings array are skipped.
            get { return MainBaseSettings.BuildingsAvailableInGame.Where(buildingDataHolder => buildingDataHolder != null); }
        }

        public static IEnumerable<BuildingData> ConstructedBuildings
        {
            get { return PlayerMetaProgressionData.ConstructedBuildings.Values; }
        }

        /// <summary>
        /// No prerequisite or affordability check is made here; callers are expected to check
        /// first. Only positive cost entries are deducted: a cost of A 50 and B 0 results in one
        /// call, ChangeResource(A, -50).
        /// </summary>
        public static void ConstructBuilding(BuildingData buildingData)
        {
            var positiveMetaResources = buildingData.DataHolder.ConstructionCost.AllMetaResources
                .Where(resourceAmount => resourceAmount.Amount > 0);
            
            foreach (var constructionCost in positiveMetaResources)
            {
                ResourcesHelper.ChangeResource(constructionCost.Type, -constructionCost.Amount);
            }

            // The building is recorded before the log is written, so the logged list already
            // includes it.
            PlayerMetaProgressionData.AddConstructedBuilding(buildingData);
            AudioManager.PlayOneShotSfxStatic(GameSettings.GeneralAudioSettings.BuildingBuiltAudioEvent, 0f);
            LogConstructedBuildings();
        }

        /// <summary>
        /// Writes a header and then one indented line per constructed building ID, the full list on
        /// every call.
        /// </summary>
        private static void LogConstructedBuildings()
        {
            var rewardHeaderForLogging = new StringBuilder();
            rewardHeaderForLogging.AppendLine("BuildingsPurchased:");
            foreach (var buildingData in ConstructedBuildings)
            {
                rewardHeaderForLogging.AppendLine($"  {buildingData.Id}");
            }
            
            LogToFile.AppendToFileLog(rewardHeaderForLogging.ToString());
        }

        /// <summary>
        /// Searches buildings in catalogue order and returns the name of the first one with a
        /// sin-unlock module listing sinType, read from that building's cached
        /// TemporaryBuildingData; gives null when none does.
        /// </summary>
        public static string GetBuildingNameRequiredForSinType(SinType sinType)
        {
            foreach (var buildingDataHolder in AllGameBuildings)
            {
                var sinUnlocksBuildingModules = GetBuildingModuleDataHolders<SinUnlockBuildingModuleDataHolder>(buildingDataHolder);
                foreach (var sinUnlockBuildingModule in sinUnlocksBuildingModules)
                {
                    if (sinUnlockBuildingModule.SinUnlockBuildingModuleData.SinTypesToUnlock.Contains(sinType))
                    {
                        return buildingDataHolder.TemporaryBuildingData.Name;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// An unknown ID is warned about once and stored as null, so later requests for it return
        /// null with no further warning. A null ID throws from the dictionary.
        /// </summary>
        public static BuildingDataHolder GetBuildingDataHolder(string buildingId)
        {
            InitializeDatabases();
            if (!_buildingsIdsWithDataHolders.ContainsKey(buildingId))
            {
                Debug.LogWarning($"Requested building ID: {buildingId.WrapInDebugColorTag(Color.red)} could not be found.");
                _buildingsIdsWithDataHolders[buildingId] = null;
            }

            return _buildingsIdsWithDataHolders[buildingId];
        }
        
        /// <summary>
        /// Gives null until a manager for this building ID has been registered through
        /// RegisterNadirBuildingMarker.
        /// </summary>
        public static NadirBuildingManager GetNadirBuildingManager(BuildingDataHolder buildingDataHolder)
        {
            if (!_buildingDataHolderIdsWithNadirBuildings.ContainsKey(buildingDataHolder.BuildingId))
            {
                return null;
            }

            return _buildingDataHolderIdsWithNadirBuildings[buildingDataHolder.BuildingId];
        }

        public static BaseBuildingModuleDataHolder GetBuildingModuleDataHolder(string buildingModuleId)
        {
            InitializeDatabases();
            if (!_buildingsModulesDataHolders.ContainsKey(buildingModuleId))
            {
                Debug.LogWarning($"Requested building module ID: {buildingModuleId.WrapInDebugColorTag(Color.red)} could not be found.");
                // Only reached when the key is absent, so Add cannot hit a duplicate; the unknown
                // ID is stored as null like unknown building IDs.
                _buildingsModulesDataHolders.Add(buildingModuleId, null);
            }

            return _buildingsModulesDataHolders[buildingModuleId];
        }

        public static BuildingData GetConstructedBuilding(string buildingId)
        {
            if (!PlayerMetaProgressionData.ConstructedBuildings.ContainsKey(buildingId))
            {
                return null;
            }

            return PlayerMetaProgressionData.ConstructedBuildings[buildingId];
        }

        /// <summary>
        /// Filters by runtime type and casts; the sequence is evaluated lazily each time it is
        /// enumerated.
        /// </summary>
        public static IEnumerable<T> GetBuildingModuleDataHolders<T>(BuildingDataHolder buildingDataHolder) where T : BaseBuildingModuleDataHolder
        {
            return buildingDataHolder.BuildingModuleDataHolders.Where(buildingModuleDataHolder => buildingModuleDataHolder is T)
                .Select(buildingModuleDataHolder => (T) buildingModuleDataHolder);
        }

        /// <summary>
        /// Flattens the modules of all given buildings in order and keeps those whose holder is of
        /// type T.
        /// </summary>
        public static IEnumerable<T> GetBuildingModuleDataHolderFromBuildingsCollection<T>(IEnumerable<BuildingDataHolder> buildingDataHolders) where T : BaseBuildingModuleDataHolder
        {
            foreach(var buildingModuleDataHolder in buildingDataHolders.SelectMany(buildingDataHolder => buildingDataHolder.BuildingModuleDataHolders, (buildingDataHolder, buildingModuleDataHolder) => buildingModuleDataHolder))
            {
                var buildingModuleData = buildingModuleDataHolder as T;
                if (buildingModuleData != null)
                {
                    yield return buildingModuleData;
                }
            }
        }
        
        /// <summary>
        /// Creates new module data for every module of every given building, including those that
        /// are not T, before filtering. Each enumeration produces new objects, so edits to them do
        /// not persist between enumerations.
        /// </summary>
        public static IEnumerable<T> GetBuildingModuleDataFromBuildingsCollection<T>(IEnumerable<BuildingDataHolder> buildingDataHolders) where T : BaseBuildingModuleData
        {
            foreach(var buildingModuleData in buildingDataHolders.SelectMany(buildingDataHolder => buildingDataHolder.BuildingModuleDataHolders, 
                (buildingDataHolder, buildingModuleDataHolder) => buildingModuleDataHolder.GetNewBuildingModuleData()))
            {
                var data = buildingModuleData as T;
                if (data != null)
                {
                    yield return data;
                }
            }
        }

        /// <summary>
        /// Reaches each constructed building's modules through its DataHolder and keeps those of
        /// type T.
        /// </summary>
        public static IEnumerable<T> GetBuildingModulesDataHoldersFromConstructedBuildings<T>() where T : BaseBuildingModuleDataHolder
        {
            foreach(var buildingModuleDataHolder in ConstructedBuildings.SelectMany(buildingData => buildingData.DataHolder.BuildingModuleDataHolders, (buildingData, buildingModuleDataHolder) => buildingModuleDataHolder))
            {
                var sinUnlockBuildingModuleDataHolder = buildingModuleDataHolder as T;
                if (sinUnlockBuildingModuleDataHolder != null)
                {
                    yield return sinUnlockBuildingModuleDataHolder;
                }
            }
        }
        
        public static IEnumerable<T> GetBuildingModulesDataFromConstructedBuildings<T>() where T : BaseBuildingModuleData 
        {
            // New data is created for each module, as in
            // GetBuildingModuleDataFromBuildingsCollection, so results are fresh copies on each
            // enumeration.
            foreach(var buildingModuleData in ConstructedBuildings.SelectMany(buildingData => buildingData.DataHolder.BuildingModuleDataHolders, 
                (buildingData, buildingModuleDataHolder) => buildingModuleDataHolder.GetNewBuildingModuleData()))
            {
                var sinUnlockBuildingModuleDataHolder = buildingModuleData as T;
                if (sinUnlockBuildingModuleDataHolder != null)
                {
                    yield return sinUnlockBuildingModuleDataHolder;
                }
            }
        }

        public static bool IsBuildingBuilt(BuildingDataHolder buildingDataHolder)
        {
            // A building counts as built when its ID is a key in the player's constructed
            // buildings.
            return GetConstructedBuilding(buildingDataHolder.BuildingId) != null;
        }

        /// <summary>
        /// The checks are joined with &amp;&amp; so they short-circuit: an already built building
        /// is rejected without checking resources. Empty prerequisite lists pass because All on an
        /// empty sequence is true.
        /// </summary>
        public static bool CanBeBuilt(BuildingDataHolder buildingDataHolder)
        {
            bool IsBuildingNotBought()
            {
                return !IsBuildingBuilt(buildingDataHolder);
            }
            
            bool HasRequiredResources()
            {
                return PlayerProfileHelper.HasEnoughMetaResources(buildingDataHolder.ConstructionCost);
            }
            
            bool HasBeenBoughtRequiredBuildings()
            {
                return buildingDataHolder.RequiredBuildingDataHolders.All(IsBuildingBuilt);
            }

            bool HasEnoughEnemiesDefeated()
            {
                // Each requirement holds when kills reach its value: a requirement of 3 with 2
                // kills fails, with 3 it passes.
                return buildingDataHolder.RequiredEnemiesDefeats.All(
                    requiredEnemyDefeats => requiredEnemyDefeats.Value <=
                                            PlayerProfileHelper.GetEnemyKillsCount(
                                                requiredEnemyDefeats.EnemyDataHolder.EnemyId));
            }

            return IsBuildingNotBought() && HasRequiredResources() &&
                   HasBeenBoughtRequiredBuildings() && HasEnoughEnemiesDefeated();
        }

        /// <summary>
        /// Checks each positive cost entry on its own and stops at the first one short; entries of
        /// zero or below are ignored, and a cost with no positive entries is affordable.
        /// </summary>
        public static bool CanAffordBuilding(BuildingDataHolder buildingDataHolder)
        {
            var positiveMetaResources = buildingDataHolder.ConstructionCost.AllMetaResources
                .Where(resourceData => resourceData.Amount > 0);
            
            foreach (var constructionCost in positiveMetaResources)
            {
                if (!PlayerProfileHelper.HasEnoughMetaResource(constructionCost.Type, constructionCost.Amount))
                {
                    return false;
                }
            }

            return true;
        }

        public static void RegisterNadirBuildingMarker(NadirBuildingManager nadirBuildingMarker)
        {
            // A later registration for the same building ID replaces the earlier one.
            _buildingDataHolderIdsWithNadirBuildings[nadirBuildingMarker.ConnectedBuildingDataHolder.BuildingId] = nadirBuildingMarker;
        }

        private static void InitializeDatabases()
        {
            InitializeBuildingsDatabase();
            InitializeBuildingModulesDatabase();
        }

        private static void InitializeBuildingsDatabase()
        {
            // Built once; the dictionary then stays in place for the rest of the static lifetime.
            if (_buildingsIdsWithDataHolders != null)
            {
                return;
            }
            
            _buildingsIdsWithDataHolders = new Dictionary<string, BuildingDataHolder>();
            foreach (var buildingDataHolder in AllGameBuildings)
            {
                // If two catalogue entries share an ID, the later one wins.
                _buildingsIdsWithDataHolders[buildingDataHolder.BuildingId] = buildingDataHolder;
            }
        }

        private static void InitializeBuildingModulesDatabase()
        {
            if (_buildingsModulesDataHolders != null)
            {
                return;
            }

            // Module IDs share one dictionary across all buildings, so a repeated module ID keeps
            // the last holder found.
            _buildingsModulesDataHolders = new Dictionary<string, BaseBuildingModuleDataHolder>();
            foreach (var buildingDataHolder in AllGameBuildings)
            {
                foreach (var buildingModuleDataHolder in buildingDataHolder.BuildingModuleDataHolders)
                {
                    _buildingsModulesDataHolders[buildingModuleDataHolder.Id] = buildingModuleDataHolder;
                }
            }
        }
        
        /// <summary>
        /// Null until the first lookup triggers InitializeDatabases.
        /// </summary>
        private static Dictionary<string, BuildingDataHolder> _buildingsIdsWithDataHolders;
        private static Dictionary<string, BaseBuildingModuleDataHolder> _buildingsModulesDataHolders;
        /// <summary>
        /// Unlike the two catalogue dictionaries, this one exists from the start and is filled only
        /// by RegisterNadirBuildingMarker.
        /// </summary>
        private static Dictionary<string, NadirBuildingManager> _buildingDataHolderIdsWithNadirBuildings = new Dictionary<string, NadirBuildingManager>();
    }
}
