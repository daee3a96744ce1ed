/*
 * Creates, repeats and ends campaigns, and picks the enemy for each map encounter. A new or
 * repeated campaign is wrapped in a fresh GameData and handed to PlayerProfileData. Launching an
 * encounter sets the active map node, selects an enemy, fills a new BattleData and loads the
 * battle scene. Enemy selection filters the stream from GetAllEnemiesWithUnlocks (database enemies
 * plus those unlocked by constructed buildings) by battle type, sin type and encounter level,
 * relaxing a filter whenever it leaves nothing. A lazily built cache from level to enemies, with
 * the shared Highest/LowestEncounterLevel bounds, backs the regular fallback search, and it is
 * dropped when a constructed building unlocks enemies.
 */
using System.Collections.Generic;
using System.Linq;
using Buildings;
using CoreGame.Data.Characters;
using CoreGame.Data.Game.Tactic;
using Extensions;
using UnityEngine;

public static class CampaignHelper
{
    /// <summary>
    /// Null until InitializeCache builds it. Keys are encounter levels: each enemy is stored under
    /// its base level and under base plus every damned set's increase, so one enemy can sit under
    /// several keys.
    /// </summary>
    private static Dictionary<int, Enemy[]>     _encounterLevelsWithEnemies;

    public static CampaignSettings     CampaignSettings => GameSettings.DefaultCampaignSettings;
    public static CampaignData         CampaignData     => GameData.Current?.CampaignData;
    /// <summary>
    /// Unlike Hero, this accessor does not guard CampaignData, so it needs a current campaign to
    /// exist.
    /// </summary>
    public static MapProgressData      MapProgressData  => CampaignData.MapProgressData;
    public static Hero                 Hero             => CampaignData?.Hero;
    /// <summary>
    /// Every SinType value, including Unspecified, taken straight from the enum.
    /// </summary>
    public static IEnumerable<SinType> AllSinTypes       => (SinType[]) System.Enum.GetValues(typeof(SinType));
    public static IEnumerable<SinType> AllSpecifiedSinTypes       => GameSettings.MainGameSettings.SinsHierarchy;
    
    /// <summary>
    /// These start at the opposite extremes so the first enemy seen in InitializeCache sets both.
    /// If the cache holds no enemies they stay there, and both fallback loops in
    /// GetRegularEncounterEnemyData run zero times. Rebuilds compare against the stored values
    /// rather than resetting them.
    /// </summary>
    public static int HighestEncounterLevel = int.MinValue;
    public static int LowestEncounterLevel  = int.MaxValue;

    public static void ResetCampaingData()
    {
        // A new campaign with the default hero and starting resources replaces the current game
        // data in the profile.
        var newCurrentCampaignData = CreateCampaign();
        var newGameData = new GameData
        (
            newCurrentCampaignData
        );
        PlayerProfileData.Instance.SetGameData(newGameData);
    }
    

    public static CampaignData CreateCampaign()
    {
        var campaignData = new CampaignData();
        
        // The hero object from the default data holder is passed on as is; it is not cloned here.
        var hero = GameSettings.MainGameSettings.DefaultHeroDataHolder.Hero;

        campaignData.SetHero(hero);
        campaignData.SetObols(ResourcesHelper.GetCampaignStartingResource(ResourceType.Obols));
        campaignData.SetSoulshards(ResourcesHelper.GetCampaignStartingResource(ResourceType.Soulshards));
        
        return campaignData;
    }
    
    /// <summary>
    /// Starts the next run from a finished one, with NewRunPlusCount one higher (0 becomes 1). It
    /// keeps the hero, double cards, battle and XP totals, resources and duration, and generates a
    /// new map from the same sin types.
    /// </summary>
    public static CampaignData ReiterateCampaign(CampaignData sourceCampaignData)
    {
        var campaignData = new CampaignData
        {
            NewRunPlusCount = sourceCampaignData.NewRunPlusCount + 1,
            Hero            = sourceCampaignData.Hero,
            DoubleCardsData = sourceCampaignData.DoubleCardsData,
            BattlesFought   = sourceCampaignData.BattlesFought,
            TotalXpEarned   = sourceCampaignData.TotalXpEarned
        };
        // Meta resources are added into the new instance's own collection instead of sharing the
        // source's collection reference.
        campaignData.MetaResourcesCollected.AddAllResources(sourceCampaignData.MetaResourcesCollected);
        campaignData.SetObols(sourceCampaignData.Obols);
        campaignData.SetSoulshards(sourceCampaignData.Soulshards);
        campaignData.SetCampaignDuration(sourceCampaignData.CampaignDuration);
        var campaignMapData = CampaignMapDataGenerator.GenerateCampaignMapData(sourceCampaignData.CampaignMapData.SinTypes);
        campaignData.CampaignMapData = campaignMapData;
        
        var gameData = new GameData
        (
            campaignData
        );
        PlayerProfileData.Instance.SetGameData(gameData);
        // Set on the same GameData object the profile now holds, so the profile sees the started
        // flag.
        gameData.CampaignStarted = true;

        return campaignData;
    }
    
    public static void ConsumeNode(CircleMapNode circleMapNode)
    {            
        // The node is recorded as finished in map progress before its visual state becomes
        // Visited.
        MapProgressData.AddFinishedNode(circleMapNode);
        circleMapNode.State = Map.NodeStates.Visited;
    }

    public static void SetActiveNode(CampaignMapNodeData nodeData)
    {
        GameData.Current.CampaignData.MapProgressData.SetCurrentNodeData(nodeData);
    }
    
    /// <summary>
    /// Order matters: the active node is stored first, then an enemy is picked, then the battle
    /// data is installed, and the scene loads last so the battle scene finds it ready.
    /// </summary>
    public static void LaunchEncounter(CampaignMapNodeData nodeData)
    {
        SetActiveNode(nodeData);
        
        // Previously encountered enemy IDs are the exclusion list; only the elite and regular
        // paths apply it, while boss and tutorial picks ignore it.
        var enemyData = GetEncounterEnemyData(nodeData.FloorNumber, nodeData.BattleType, nodeData.NodeSinType,  GameData.Current.CampaignData.MapProgressData.EncounteredEnemies);

        var newBattleData = new BattleData();
        
        // The new BattleData is registered on GameData.Current before it is cleared and
        // initialized with the hero and the chosen enemy.
        GameData.Current.BattleData = newBattleData;

        newBattleData.Clear();
        
        newBattleData.InitializeNewBattle(GameData.Current.CampaignData.Hero, enemyData);
        
        SingletonMonoBehaviour<SceneLoader>.Instance.LoadScene("BattleScene");
    }

    public static void LaunchEnemyEncounter(Enemy enemyData)
    {
        // No selection happens here: a synthetic RegularFight node with Unspecified sin and the
        // enemy's own encounter level becomes the active node, and the given enemy is used without
        // cloning.
        SetActiveNode(new CampaignMapNodeData
        {
            NodeType      = CampaignMapNodeType.RegularFight,
            NodeSinType   = SinType.Unspecified,
            FloorNumber = enemyData.EncounterLevel
        });
        
        var newBattleData = new BattleData();
        
        GameData.Current.BattleData = newBattleData;

        newBattleData.Clear();
        
        newBattleData.InitializeNewBattle(GameData.Current.CampaignData.Hero, enemyData);

        
        SingletonMonoBehaviour<SceneLoader>.Instance.LoadScene("BattleScene");
    }

    public static void AscendToMainBase(CampaignEndType campaignEndType)
    {
        // Resources are moved out of the campaign before ResetCampaingData replaces it. The save
        // then persists the reset state before the main base scene loads without a loading mask.
        ResourcesHelper.TransferCampaignResourcesToMainBase(campaignEndType);
        ResetCampaingData();
        
        PlayerProfileData.Instance.SaveToFile();
        
        SingletonMonoBehaviour<SceneLoader>.Instance.LoadScene
        (
            "MainBase",
            showLoadingMask: false
        );
    }

    public static Enemy GetEncounterEnemyData(int encounterLevel, BattleType battleType, SinType nodeSinType, IList<string> excludedEnemyIds)
    {
        // Makes sure the cache and the level bounds exist before the regular fallback loops read
        // them.
        InitializeCache();
        
        if (battleType == BattleType.Tutorial)
        {
            // Tutorial passes no sin types, so the Specific query filters only by battle type and
            // encounter level; exclusions are ignored.
            return GetAllEnemiesByEncounterLevelAndBattleAndSinTypesSpecific(encounterLevel, battleType)
               .GetRandomElement();
        }

        if (NadirDebugSettings.EncounterBalancerDebug)
        {
            Debug.Log
            (
                $"---> Searching for an enemy for encounter level: {encounterLevel.ToString().WrapInDebugColorTag(Color.cyan)}" +
                $" (floor: {MapProgressData.CurrentFloor.ToString().WrapInDebugColorTag(Color.yellow)}), " +
                $"battle type: {battleType.ToString().WrapInDebugColorTag(Color.green)}, " +
                $"active sin type: {nodeSinType.ToString().WrapInDebugColorTag(Color.blue)}, " +
                $"excluding enemy IDs: {excludedEnemyIds.ContentsToString().WrapInDebugColorTag(Color.red)}."
            );
        }

        Enemy enemyData;

        if (battleType == BattleType.Boss)
        {
            enemyData = GetBossEncounterEnemyData(nodeSinType);
        }
        else if (battleType == BattleType.Elite)
        {
            enemyData = GetEliteEncounterEnemyData(encounterLevel, nodeSinType, excludedEnemyIds);
        }
        else
        {
            enemyData = GetRegularEncounterEnemyData(encounterLevel, nodeSinType, excludedEnemyIds);
        }
       
        if (NadirDebugSettings.EncounterBalancerDebug)
        {
            Debug.Log($"Randomly selected enemy: {enemyData}. <---");
        }
        
        // The cache arrays hold the same Enemy objects across calls, so a deep copy keeps battle
        // changes out of them.
        return enemyData.DeepClone();
    }

    /// <summary>
    /// Matches bosses tagged with the given sin or Unspecified, ignoring encounter level and
    /// exclusions. If none match, any boss is used.
    /// </summary>
    private static Enemy GetBossEncounterEnemyData(SinType primarySinType)
    {
        var bossEnemies = GetAllEnemiesByBattleAndSinTypes(BattleType.Boss, primarySinType);
            
        // The sequence is lazy, so Count() runs the whole query, cloning every enemy.
        if (bossEnemies.Count() == 0)
        {
            if (NadirDebugSettings.EncounterBalancerDebug)
            {
                Debug.LogWarning
                (
                    $"Couldn't find a boss enemy for the sin type: " +
                    $"{primarySinType.ToString().WrapInDebugColorTag(Color.blue)}, using any boss instead."
                );
            }

            bossEnemies = GetAllEnemiesByBattleType(BattleType.Boss);
        }

        return bossEnemies.GetRandomElement();
    }

    /// <summary>
    /// Elite enemies tagged with the node sin or Unspecified and not excluded are chosen regardless
    /// of encounter level. With none left, the regular selection runs with the same arguments.
    /// </summary>
    private static Enemy GetEliteEncounterEnemyData(int encounterLevel, SinType nodeSinType, IList<string> excludedEnemyIds)
    {
        var eliteEnemies = GetAllEnemiesByBattleAndSinTypes(BattleType.Elite, nodeSinType)
           .Where(enemy => !excludedEnemyIds.Contains(enemy.Id)).ToArray();
           
        //NOTE: find elite enemies, ignoring encounter level
        if (eliteEnemies.Length > 0)
        {
            if (NadirDebugSettings.EncounterBalancerDebug)
            {
                Debug.Log
                (
                    $"Found elite enemies ({eliteEnemies.Length.ToString().WrapInDebugColorTag(Color.white)}): " +
                    $"{eliteEnemies.Select(enemyData => enemyData.Id).ContentsToString().WrapInDebugColorTag(Color.red)}" +
                    $" ignoring encounter level."
                );
            }
                
            return eliteEnemies.GetRandomElement();
        }
            
        if (NadirDebugSettings.EncounterBalancerDebug)
        {
            Debug.LogWarning
            (
                $"Couldn't find any elite enemies for the sin type: " +
                $"{nodeSinType.ToString().WrapInDebugColorTag(Color.blue)}; using regular enemy instead."
            );
        }
        
        return GetRegularEncounterEnemyData(encounterLevel, nodeSinType, excludedEnemyIds);
    }

    /// <summary>
    /// Tries, in order: regular enemies valid at the exact level, including levels reached through
    /// damned sets; the nearest lower cached level; the nearest higher cached level; and finally
    /// any regular enemy.
    /// </summary>
    private static Enemy GetRegularEncounterEnemyData(int encounterLevel, SinType nodeSinType, IList<string> excludedEnemyIds)
    {
        var regularEnemies = GetAllEnemiesByEncounterLevelAndBattleAndSinTypes
        (
            encounterLevel,
            BattleType.Regular,
            nodeSinType
        )
           .Where(enemy => !excludedEnemyIds.Contains(enemy.Id)).ToArray();
           
        if (regularEnemies.Length > 0)
        {
            if (NadirDebugSettings.EncounterBalancerDebug)
            {
                Debug.Log
                (
                    $"Found regular enemies ({regularEnemies.Length.ToString().WrapInDebugColorTag(Color.white)}): " +
                    $"{regularEnemies.Select(enemyData => enemyData.Id).ContentsToString().WrapInDebugColorTag(Color.red)}" +
                    $" with requested encounter level: {encounterLevel.ToString().WrapInDebugColorTag(Color.cyan)}."
                );
            }
            return regularEnemies.GetRandomElement();
        }

        //NOTE: Couldn't find any regular enemies with requested encounter level and sin types.
        List<Enemy> enemyDataPool = new List<Enemy>();
        // Downward search example: requested 5 and lowest 1 checks levels 4, 3, 2, 1 and stops at
        // the first with a match. Only that level's enemies end up in the pool. Unlike the first
        // query, these loops match nodeSinType alone, so Unspecified-tagged enemies are not
        // accepted.
        var pickedEncounterLevel = encounterLevel - 1;
        //NOTE: We decrement the requested encounterLevel until we hit lowest encounter level and find an enemy.
        for (; pickedEncounterLevel >= LowestEncounterLevel; pickedEncounterLevel--)
        {
            // Levels with no cached enemies are gaps and are skipped.
            if (!EncounterLevelsWithEnemies.ContainsKey(pickedEncounterLevel))
            {
                continue;
            }
                
            var encounterLevelEnemyDataPool = EncounterLevelsWithEnemies[pickedEncounterLevel]
               .Where
                (
                    enemyData => enemyData.BattleType == BattleType.Regular
                       && enemyData.SinTypes.Contains(nodeSinType)
                       && !excludedEnemyIds.Contains(enemyData.Id)
                );
            foreach (var enemyData in encounterLevelEnemyDataPool)
            {
                enemyDataPool.Add(enemyData);
            }

            if (enemyDataPool.Count > 0)
            {
                break;
            }
        }
            
        // When nothing is found, pickedEncounterLevel ends one below LowestEncounterLevel; when
        // something is found, it holds the matching level used in the log.
        if (enemyDataPool.Count > 0)
        {
            if (NadirDebugSettings.EncounterBalancerDebug)
            {
                Debug.Log($"Found regular enemies ({enemyDataPool.Count.ToString().WrapInDebugColorTag(Color.white)}): " +
                          $"{enemyDataPool.Select(enemyData => enemyData.Id).ToArray().ContentsToString().WrapInDebugColorTag(Color.red)}" +
                          $" with encounter level: {pickedEncounterLevel.ToString().WrapInDebugColorTag(Color.cyan)}, lower than requested.");
            }
            return enemyDataPool.GetRandomElement();
        }

        //NOTE: Nothing found with lower encounter level. Try to find encounter level higher than requested.
        pickedEncounterLevel = encounterLevel + 1;
        //NOTE: We increment the requested encounterLevel until we hit highest encounter level and find an enemy.
        for (; pickedEncounterLevel <= HighestEncounterLevel; pickedEncounterLevel++)
        {
            if (!EncounterLevelsWithEnemies.ContainsKey(pickedEncounterLevel))
            {
                continue;
            }
                
            var encounterLevelEnemyDataPool = EncounterLevelsWithEnemies[pickedEncounterLevel]
               .Where
                (enemyData => 
                    enemyData.BattleType == BattleType.Regular
                    && enemyData.SinTypes.Contains(nodeSinType)
                    && !excludedEnemyIds.Contains(enemyData.Id)
                );
            foreach (var enemyData in encounterLevelEnemyDataPool)
            {
                enemyDataPool.Add(enemyData);
            }
            
            if (enemyDataPool.Count > 0)
            {
                break;
            }
        }
            
        if (enemyDataPool.Count > 0)
        {
            if (NadirDebugSettings.EncounterBalancerDebug)
            {
                Debug.Log($"Found regular enemies ({enemyDataPool.Count.ToString().WrapInDebugColorTag(Color.white)}): " +
                          $"{enemyDataPool.Select(enemyData => enemyData.Id).ToArray().ContentsToString().WrapInDebugColorTag(Color.red)}" +
                          $" with encounter level: {pickedEncounterLevel.ToString().WrapInDebugColorTag(Color.cyan)}, higher than requested.");
            }
            return enemyDataPool.GetRandomElement();
        }

        //NOTE: if we couldn't find any enemies with requested sin type, we pick any enemy of the regular battle type
        if (NadirDebugSettings.EncounterBalancerDebug)
        {
            Debug.LogWarning
            (
                $"Couldn't find any regular enemies for the sin type: " +
                $"{nodeSinType.ToString().WrapInDebugColorTag(Color.blue)}; using any regular enemy instead."
            );
        }

        // Last resort: any regular enemy, ignoring level, sin and exclusions.
        return GetAllEnemiesByBattleType(BattleType.Regular).GetRandomElement();
    }

    public static bool ShouldConsumeNode(CampaignMapNodeType nodeType)
    {
        // A node type is consumed unless the campaign settings list it as non-consumed.
        return !CampaignSettings.NonConsumedNodeTypes.Contains(nodeType);
    }

    public static bool ShouldConsumeNode(CircleMapNode circleMapNode)
    {
        if (circleMapNode == null)
        {
            // A missing node is never consumed.
            return false;
        }

        return ShouldConsumeNode(circleMapNode.NodeType);
    }

    public static CampaignMapGeneratorSettings CampaignMapGeneratorSettings => GameSettings.CampaignMapGeneratorSettings;

    /// <summary>
    /// Every access goes through InitializeCache, so after an invalidation the next read rebuilds
    /// the cache.
    /// </summary>
    public static Dictionary<int, Enemy[]> EncounterLevelsWithEnemies => InitializeCache();

    public static GameObject[] GetNodesSubstructurePrefabs(SinType sinType)
    {
        var campaignMapGeneratorSettings = CampaignMapGeneratorSettings;
        return campaignMapGeneratorSettings.GetNodeSubstructurePefabsBySinType(sinType);
    }

    public static IEnumerable<Enemy> GetAllEnemiesByBattleType(BattleType battleType)
    {
        return GetAllEnemiesWithUnlocks().Where(enemy => enemy.BattleType == battleType);
    }

    /// <summary>
    /// Widens the filter with Unspecified: a null argument becomes Unspecified only, and otherwise
    /// Unspecified is appended when absent, the returned array replacing sinTypes. A request for
    /// sin X thus matches enemies tagged X or Unspecified.
    /// </summary>
    public static IEnumerable<Enemy> GetAllEnemiesByBattleAndSinTypes(BattleType battleType, params SinType[] sinTypes)
    {
        if (sinTypes == null)
        {
            sinTypes = new[] {SinType.Unspecified};
        }
        else if (!sinTypes.Contains(SinType.Unspecified))
        {
            sinTypes = sinTypes.Add(SinType.Unspecified);
        }

        return GetAllEnemiesByBattleAndSinTypesSpecific(battleType, sinTypes);
    }

    /// <summary>
    /// No widening happens here. A null or empty list drops the sin filter, and otherwise an enemy
    /// matches if it shares at least one sin type with the list.
    /// </summary>
    public static IEnumerable<Enemy> GetAllEnemiesByBattleAndSinTypesSpecific(BattleType battleType, params SinType[] sinTypes)
    {
        if (sinTypes == null || sinTypes.Length == 0)
        {
            return GetAllEnemiesByBattleType(battleType);
        }

        return GetAllEnemiesWithUnlocks()
           .Where(enemy => enemy.BattleType == battleType && enemy.SinTypes.Intersect(sinTypes).Any());
    }

    /// <summary>
    /// Same Unspecified widening as GetAllEnemiesByBattleAndSinTypes, with an added encounter-level
    /// filter.
    /// </summary>
    public static IEnumerable<Enemy> GetAllEnemiesByEncounterLevelAndBattleAndSinTypes
    (
        int                            encounterLevel,
        BattleType                     battleType,
        params SinType[]               sinTypes
    )
    {
        if (sinTypes == null)
        {
            sinTypes = new[] { SinType.Unspecified };
        }
        else if (!sinTypes.Contains(SinType.Unspecified))
        {
            sinTypes = sinTypes.Add(SinType.Unspecified);
        }

        return GetAllEnemiesByEncounterLevelAndBattleAndSinTypesSpecific(encounterLevel, battleType, sinTypes);
    }

    /// <summary>
    /// The level check accepts base levels and damned-set shifted levels; an empty or null sin list
    /// filters only by type and level.
    /// </summary>
    public static IEnumerable<Enemy> GetAllEnemiesByEncounterLevelAndBattleAndSinTypesSpecific
    (
        int                            encounterLevel,
        BattleType                     battleType,
        params SinType[]               sinTypes
    )
    {
        if (sinTypes == null || sinTypes.Length == 0)
        {
            return GetAllEnemiesByBattleType(battleType)
               .Where(enemy => CanEnemyBeOfEncounterLevel(enemy, encounterLevel));
        }

        return GetAllEnemiesWithUnlocks()
           .Where
            (enemy => enemy.BattleType == battleType
                   && CanEnemyBeOfEncounterLevel(enemy, encounterLevel)
                   && enemy.SinTypes.Intersect(sinTypes).Any()
            );
    }

    /// <summary>
    /// True at the enemy's base level or at base plus one of its damned sets' increases. Example:
    /// base 3 with an increase of 2 gives requested 5, a difference of 2, which matches, while 4
    /// (difference 1) matches only if another set has increase 1.
    /// </summary>
    public static bool CanEnemyBeOfEncounterLevel(Enemy enemyData, int encounterLevel)
    {
        if (enemyData.EncounterLevel == encounterLevel)
        {
            return true;
        }

        var damnedEncounterLevelIncrease = encounterLevel - enemyData.EncounterLevel;

        foreach (var enemyDamnedSet in enemyData.DataHolder.EnemyDamnedSets)
        {
            if (enemyDamnedSet.EncounterLevelIncrease == damnedEncounterLevelIncrease)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Builds the level cache once from GetAllEnemiesWithUnlocks, grouping into lists first and
    /// freezing them into arrays. The bounds track base levels only.
    /// </summary>
    private static Dictionary<int, Enemy[]> InitializeCache()
    {
        if (_encounterLevelsWithEnemies != null)
        {
            return _encounterLevelsWithEnemies;
        }

        _encounterLevelsWithEnemies = new Dictionary<int, Enemy[]>();
        
        var tempDictionary = new Dictionary<int, List<Enemy>>();
        var allAvaliableEnemies = GetAllEnemiesWithUnlocks();
        foreach (var enemyData in allAvaliableEnemies)
        {
            AddEnemyToEncounterLevelTemporaryCache(enemyData, enemyData.EncounterLevel, tempDictionary);
            
            HighestEncounterLevel = Mathf.Max(HighestEncounterLevel, enemyData.EncounterLevel);
            LowestEncounterLevel  = Mathf.Min( LowestEncounterLevel, enemyData.EncounterLevel);

            foreach (var damnedSet in enemyData.DataHolder.EnemyDamnedSets)
            {
                AddEnemyToEncounterLevelTemporaryCache(enemyData, enemyData.EncounterLevel + 
                                                                  damnedSet.EncounterLevelIncrease, tempDictionary);
            }
        }
        
        foreach (var kvp in tempDictionary)
        {
            _encounterLevelsWithEnemies[kvp.Key] = kvp.Value.ToArray();
        }

        // After each build, the handler is subscribed so that a constructed building that unlocks
        // enemies clears the cache.
        PlayerProfileHelper.PlayerMetaProgressionData.OnBuildingConstructed += PlayerMetaProgressionDataOnBuildingConstructed;
        
        return _encounterLevelsWithEnemies;
    }

    /// <summary>
    /// Clears the cache only when the building has at least one character-unlock module with
    /// enemies to unlock; other buildings leave it intact.
    /// </summary>
    private static void PlayerMetaProgressionDataOnBuildingConstructed(BuildingData constructedBuildingData)
    {
        var characterUnlockBuildingModuleDataHolders = BuildingsHelper
           .GetBuildingModuleDataHolders<CharacterUnlockBuildingModuleDataHolder>(constructedBuildingData)
           .ToArray();

        if (characterUnlockBuildingModuleDataHolders.Length == 0
            || characterUnlockBuildingModuleDataHolders.All
                (buildingModuleDataHolder => buildingModuleDataHolder.EnemiesToUnlock.Length == 0))
        {
            return;
        }
        
        _encounterLevelsWithEnemies = null;
    }

    private static void AddEnemyToEncounterLevelTemporaryCache(Enemy enemyData, int encounterLevel, Dictionary<int, List<Enemy>> temporaryCache)
    {
        // A missing or null entry gets a new list seeded with this enemy; otherwise the enemy is
        // appended.
        if (!temporaryCache.ContainsKey(encounterLevel) || temporaryCache[encounterLevel] == null)
        {
            temporaryCache[encounterLevel] = new List<Enemy> {enemyData};
            return;
        }

        temporaryCache[encounterLevel].Add(enemyData);
    }

    /// <summary>
    /// Only the four fight node types map to a battle type; every other node type gives Undefined.
    /// </summary>
    public static BattleType GetBattleTypeFromNodeData(CampaignMapNodeData nodeData)
    {
        switch (nodeData.NodeType)
        {
            case CampaignMapNodeType.RegularFight:
                return BattleType.Regular;
            case CampaignMapNodeType.EliteFight:
                return BattleType.Elite;
            case CampaignMapNodeType.BossFight:
                return BattleType.Boss;
            case CampaignMapNodeType.TutorialFight:
                return BattleType.Tutorial;
            default:
                return BattleType.Undefined;
        }
    }

    /// <summary>
    /// Picks a random boss tagged with the sin or Unspecified; the element comes from the fresh
    /// copies GetAllEnemiesWithUnlocks yields.
    /// </summary>
    public static Enemy GetBossEnemyBySinType(SinType sinType)
    {
        return GetAllEnemiesByBattleAndSinTypes(BattleType.Boss, sinType).GetRandomElement();
    }

    /// <summary>
    /// Lazy iterator: database enemies are yielded as deep clones, then new enemy data is created
    /// from every non-null unlock entry of constructed buildings. Each enumeration repeats this and
    /// yields new objects.
    /// </summary>
    public static IEnumerable<Enemy> GetAllEnemiesWithUnlocks()
    {
        foreach (var enemyData in CharacterDatabase.AllEnemiesData)
        {
            yield return enemyData.DeepClone();
        }

        var characterUnlockModulesDataHolders = BuildingsHelper.GetBuildingModulesDataHoldersFromConstructedBuildings<CharacterUnlockBuildingModuleDataHolder>();
        
        foreach (var buildingModuleDataHolder in characterUnlockModulesDataHolders)
        {
            foreach (var enemyDataHolder in buildingModuleDataHolder.EnemiesToUnlock
               .Where(enemyDataHolder => enemyDataHolder != null))
            {
                yield return enemyDataHolder.CreateEnemyData();
            }
        }
    }

    public static bool IsNodeTypeBattleType(CampaignMapNodeType nodeType)
    {
        // Tutorial fights are not counted here, although GetBattleTypeFromNodeData maps them to a
        // battle type.
        return nodeType == CampaignMapNodeType.RegularFight
               || nodeType == CampaignMapNodeType.EliteFight
               || nodeType == CampaignMapNodeType.BossFight;
    }

    public static bool IsNodeBattleType(CampaignMapNodeData nodeData)
    {
        // A null node is never treated as a battle node.
        return nodeData != null && IsNodeTypeBattleType(nodeData.NodeType);
    }
}
