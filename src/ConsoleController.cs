/*
 * Routes text typed into a debug console to handler methods, picking the command table from the
 * active Unity scene's name. ForwardCommand splits the input on spaces, lowercases the first
 * token, looks it up in that table and passes the whole token array, command name included at
 * index 0, to the handler. The string the handler returns is the console's reply. Handlers change
 * shared game state through GameData.Current, PlayerProfileData.Instance and scene singletons,
 * then refresh the matching UI panels. Two static flags, map auto mode and god mode, are public so
 * other code can read them without an instance.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text;
using Achievements;
using Assets.Scripts.CoreGame.Data.Souls;
using CoreGame.Abilities;
using CoreGame.Data.Ability;
using CoreGame.Data.Ability.Effects;
using CoreGame.Data.Characters;
using CoreGame.Data.Enumerations;
using Extensions;
using Tools;
using UnityEngine;
using UnityEngine.SceneManagement;
using Object = UnityEngine.Object;


public class ConsoleController
{
    /// <summary>
    /// Shared reply strings; FORMAT_ERROR is the usual reply when a handler gets an argument count
    /// or shape it doesn't accept.
    /// </summary>
    private const string FORMAT_ERROR = "Format error";
    /// <summary>
    /// Used as the prefix of the messages built by TryGetIntValue and TryGetBoolValue.
    /// </summary>
    private const string PARSE_ERROR = "Parse error";
    private const string POSITIVE_ERROR = "This value should be positive.";
    private const string NOT_NEGATIVE_ERROR = "This value should be not negative.";
    private const string VALUE_OUTSIDE_BORDERS = "Value is outside requested borders";
    private const string NOT_IMPLEMENTED = "Command not implemented yet";
    /// <summary>
    /// Static, so other systems can read it without a controller instance; in this class only the
    /// m_auto command changes it.
    /// </summary>
    public static bool IsMapAutoModeOn;
    /// <summary>
    /// Static like the auto mode flag; in this class only the b_god command changes it.
    /// </summary>
    public static bool IsGodModeOn;

    public bool EnableKeyboardDebugs = true;

    /// <summary>
    /// Commands for the menu, base and map scenes. Keys must be lowercase, because ForwardCommand
    /// lowercases the typed command name before the lookup.
    /// </summary>
    Dictionary<string, Command> _mapCommands;

    /// <summary>
    /// Commands for the battle scene, same lowercase rule as the map table.
    /// </summary>
    readonly Dictionary<string, Command> _battleCommands;

    /// <summary>
    /// Both tables share the general commands (help, achievements, save and load, currencies,
    /// tutorials, stats, kill counts); the rest are prefixed m_ or b_. AddCard, RemoveCard,
    /// AddSpirit and RemoveSpirit are registered in both tables under different names. AddCard
    /// tells them apart by reading the name in args[0].
    /// </summary>
    public ConsoleController()
    {
        _mapCommands =
            new Dictionary<string, Command>
            {
                {"help", Help},
                {"giveachi", GiveSteamAchievement},
                {"clearachi", RevokeSteamAchievement},
                {"savegame", SaveGame},
                {"loadgame", LoadGame},
                {"changesoulshards", ChangeSoulshards},
                {"changeobols", ChangeObols},
                {"changeresource", ChangeResource},
                {"cleartutorials", ClearTutorials},
                {"changeownstat", ChangeCharacterStatistic},
                {"changekillscount", ChangeKillsCount},
                {"m_gotonode", GoToNode},
                {"m_activatenode", ActivateNode},
                {"m_auto", SwitchAutoMode},
                {"m_addcard", AddCard},
                {"m_r_card", RemoveCard},
                {"m_addspirit", AddSpirit},
                {"m_r_spirit", RemoveSpirit},
                {"m_battle", Battle},
                {"m_restart", Restart},
                {"m_showanvil", ShowAnvilOfSouls},
                {"m_setnewrunpluscount", SetNewRunPlusCount},
            };

        _battleCommands =
            new Dictionary<string, Command>
            {
                {"help", Help},
                {"giveachi", GiveSteamAchievement},
                {"clearachi", RevokeSteamAchievement},
                {"savegame", SaveGame},
                {"loadgame", LoadGame},
                {"changesoulshards", ChangeSoulshards},
                {"changeobols", ChangeObols},
                {"changeresource", ChangeResource},
                {"cleartutorials", ClearTutorials},
                {"changeownstat", ChangeCharacterStatistic},
                {"changekillscount", ChangeKillsCount},
                {"b_hp", ChangeHealthPoints},
                {"b_armor", ChangeArmor},
                {"b_god", SwitchGodmode},
                {"b_kill", Kill},
                {"b_addcard", AddCard},
                {"b_r_card", RemoveCard},
                {"b_addspirit", AddSpirit},
                {"b_r_spirit", RemoveSpirit},
                {"b_status", ChangeStatus},
                {"b_clear", ClearStatuses},
                {"b_turn", TurnStele},
            };
    }

    /// <summary>
    /// Maps the active scene name to a command table. MainMenu, MainBase and GeneratedMap share the
    /// map table. Any other scene returns null, and ForwardCommand then answers only "Wrong scene"
    /// or "Unknown command".
    /// </summary>
    private Dictionary<string, Command> GetCommandsForCurrentScene()
    {
        var currentScene = SceneManager.GetActiveScene().name;
        switch (currentScene)
        {
            case "MainMenu":
            case "MainBase":
            case "GeneratedMap":
                return _mapCommands;
            case "BattleScene":
                return _battleCommands;
            default:
                return null;
        }
    }

    /// <summary>
    /// Checks both tables whatever the scene. ForwardCommand uses it to tell a command that exists
    /// elsewhere from one that doesn't exist at all.
    /// </summary>
    private bool AnyDictContainsCommand(string command)
    {
        var commandContainers = new List<Dictionary<string, Command>> {_mapCommands, _battleCommands};
        for (var index = 0; index < commandContainers.Count; ++index )
        {
            var commands = commandContainers[index];
            if (commands.ContainsKey(command)) return true;
        }

        return false;
    }

    public string ForwardCommand(string text)
    {
        // Splits on single spaces, so repeated spaces produce empty tokens. For example "b_hp  5"
        // becomes ["b_hp", "", "5"], three tokens, and ChangeHealthPoints then returns
        // FORMAT_ERROR because the empty second token is neither a number nor "enemy".
        var split = text.Split(' ');

        // Every input is logged, including unknown commands and commands for the wrong scene.
        UnityEngine.Debug.LogWarning("Command console: " + text.WrapInDebugColorTag(Color.yellow) + ".");

        var commandSetForScene = GetCommandsForCurrentScene();

        // String.Split returns at least one element even for empty text, so empty input goes on to
        // the lookup as an empty token and ends as "Unknown command".
        if (split.Length == 0) return "Unknown command";

        // Only the command name is lowercased. Arguments keep their case, and several handlers
        // compare them case-sensitively (for example "enemy", "true", "left").
        var firstSegment = split[0].ToLower();

        // The handler gets the full token array, so its own arguments start at index 1.
        if (commandSetForScene != null && commandSetForScene.TryGetValue(firstSegment, out var command))
        {
            return command.Invoke(split);
        }
        if (AnyDictContainsCommand(firstSegment))
        {
            return "Wrong scene";
        }

        return "Unknown command";
    }

    /// <summary>
    /// Substring search over the map table's keys only, using case-sensitive Contains. Matches are
    /// joined with a trailing space, so "card" gives "m_addcard m_r_card ". An empty query matches
    /// every key.
    /// </summary>
    public string GetAvailableCommands(string subCommand)
    {
        var report = string.Empty;

        foreach (var c in _mapCommands.Keys)
        {
            if (c.Contains(subCommand))
                report += c + " ";
        }

        if (report.Equals(string.Empty))
        {
            report = "Nothing found.";
        }

        return report;
    }

    #region NodeCommands

    /// <summary>
    /// Opens an external help document with Process.Start and replies with an empty string; any
    /// arguments are ignored.
    /// </summary>
    private string Help(string[] args)
    {
        Process.Start("https://docs.google.com/document/d/CONSOLE_HELP_DOCUMENT_ID");
        return string.Empty;
    }

    /// <summary>
    /// With exactly one argument, compares it to each map node's id and to its node type name, and
    /// triggers the first match. Any other argument count, or no match, lists the nodes instead.
    /// </summary>
    private string GoToNode(string[] args)
    {
        var sb = new StringBuilder();

        if (args.Length == 2)
        {
            var idOrType = args[1];

            foreach (var nodeData2MapNode in SingletonMonoBehaviour<CircleMapManager>.Instance.CircleMapNodesByNodeData)
            {
                if (nodeData2MapNode.Key.NodeMapId == idOrType
                    || nodeData2MapNode.Value.NodeType.ToString() == idOrType)
                {
                    // Returns right after the first match, so a type name shared by several nodes
                    // enters only the first one in the dictionary's enumeration order.
                    nodeData2MapNode.Value.TriggerOnPointerDownEvent(true);
                    return $"Entering node {nodeData2MapNode.Key} {nodeData2MapNode.Value.NodeType}";
                }
            }

            // The error is appended without a newline, so DisplayNodes puts its header on the same
            // line.
            sb.Append($"Error: Can't find node: {idOrType}");
            return DisplayNodes(sb);
        }
        else
            return DisplayNodes(sb);
    }

    /// <summary>
    /// Appends a header, then one line per node with the node data's string form and its node type.
    /// Returns the whole builder, including anything a caller wrote before.
    /// </summary>
    private string DisplayNodes(StringBuilder sb)
    {
        sb.Append("Available nodes: ");
        foreach (var nodeData2MapNode in SingletonMonoBehaviour<CircleMapManager>.Instance.CircleMapNodesByNodeData)
        {
            sb.AppendLine(nodeData2MapNode.Key?.ToString() + "  " + nodeData2MapNode.Value.NodeType);
        }

        return sb.ToString();
    }

    /// <summary>
    /// Builds a throwaway CampaignMapNodeData with only NodeType set and hands it to
    /// FloorActionView.DoAction, so no real map node takes part. Battle node types are rejected,
    /// and so are unparsable names; both get the list of type names.
    /// </summary>
    private string ActivateNode(string[] arguments)
    {
        StringBuilder sb = new StringBuilder();

        if (arguments.Length == 2)
        {
            var idOrType = arguments[1];
            // This Enum.TryParse overload is case-sensitive. It also accepts numeric strings, so
            // "2" parses as the type whose underlying value is 2.
            if (Enum.TryParse<CampaignMapNodeType>(idOrType, out var type)
                && !CampaignHelper.IsNodeTypeBattleType(type))
            {
                CampaignMapNodeData virtualNodeData = new CampaignMapNodeData();
                virtualNodeData.NodeType = type;
                SingletonMonoBehaviour<FloorActionView>.Instance.DoAction(virtualNodeData);
                return $"Activating virtual node of type: {type} (note that not all types can be actually activated)";
            }
            else
            {
                sb.AppendLine("Error: Can't find or cannot active node of type: "
                              + idOrType + " (the node name is case-sensitive)");
            }

            return WriteOutNodeActionTypes(sb);
        }
        else
            return WriteOutNodeActionTypes(sb);
    }

    /// <summary>
    /// Lists every CampaignMapNodeType name, battle types included, after whatever the builder
    /// already holds.
    /// </summary>
    private string WriteOutNodeActionTypes(StringBuilder reportStringBuilder)
    {
        var names = Enum.GetNames(typeof(CampaignMapNodeType));
        reportStringBuilder.Append("Available nodes types (not all can be actually activated): " +
                                   names.ContentsToString(", "));
        return reportStringBuilder.ToString();
    }

    /// <summary>
    /// With no argument, reports the flag. With one argument, only the exact lowercase strings
    /// "true" and "false" are accepted; "True" gives FORMAT_ERROR.
    /// </summary>
    private string SwitchAutoMode(string[] args)
    {
        if (args.Length == 2)
        {
            var value = args[1];
            if (value == "true")
            {
                IsMapAutoModeOn = true;
            }
            else if (value == "false")
            {
                IsMapAutoModeOn = false;
            }
            else
            {
                return FORMAT_ERROR;
            }

            return $"Auto mode changed to: {IsMapAutoModeOn}";
        }
        if (args.Length == 1)
        {
            return $"Current auto mode state: {IsMapAutoModeOn}";
        }
        return FORMAT_ERROR;
    }

    /// <summary>
    /// FindObjectOfType with includeInactive true also finds the manager when its GameObject is
    /// disabled, so the anvil can be shown from a hidden state.
    /// </summary>
    private string ShowAnvilOfSouls(string[] args)
    {
        var anvilOfSouls = Object.FindObjectOfType<AnvilOfSoulsManager>(true);
        if (anvilOfSouls == null)
            return "Cannot find Anvil of Souls manager object in scene";

        anvilOfSouls.Show();
        return "Showing Anvil of Souls";
    }
    
    #endregion

    /// <summary>
    /// Needs exactly one argument, an enemy id looked up in CharacterDatabase. If the id is found,
    /// the encounter starts; otherwise the valid enemies are listed. Typing "m_battle " with a
    /// trailing space gives an empty id and takes the "Can't find battle" branch.
    /// </summary>
    private string Battle(string[] args)
    {
        if (args.Length == 2)
        {
            StringBuilder sb = new StringBuilder();
            var idOrType = args[1];
            if (!string.IsNullOrEmpty(idOrType))
            {
                var enemyReference = CharacterDatabase.GetEnemyDataReference(idOrType);
                if (enemyReference != null)
                {
                    CampaignHelper.LaunchEnemyEncounter(enemyReference);
                    return $"Go to battle with: {idOrType}";
                }
                else
                {
                    sb.AppendLine($"Can't find monster with ID: {idOrType}");
                    // The return value is ignored; the helper appends into the same builder, which
                    // is returned on the next line.
                    DisplayBattleIdsAndMonsterNames(sb);
                    return sb.ToString();
                }
            }
            else
            {
                return $"Can't find battle {idOrType}";
            }
        }
        else
            return FORMAT_ERROR;
    }

    /// <summary>
    /// Lists only enemies whose BattleType is not Undefined, using each entry's string form and
    /// separating them with a comma and a tab.
    /// </summary>
    private string DisplayBattleIdsAndMonsterNames(StringBuilder sb)
    {
        sb.AppendLine("Monster names: " + CharacterDatabase.AllEnemiesData
                          .Where(enemyData => enemyData.BattleType != BattleType.Undefined)
                          .ContentsToString(",\t"));

        return sb.ToString();
    }

    /// <summary>
    /// Resets the current node data first, then the campaign data, and only then loads the map
    /// scene, so the scene starts from the reset state. Arguments are ignored.
    /// </summary>
    private string Restart(string[] args)
    {
        GameData.Current.CampaignData.MapProgressData.ResetCurrentNodeData();
        CampaignHelper.ResetCampaingData();
        SingletonMonoBehaviour<SceneLoader>.Instance.LoadScene("GeneratedMap");

        return "Restarting camapaign - might not work after the map generator changes";
    }

    /// <summary>
    /// Reads args[1] in three ways, in order. An integer is cast straight to AchievementType.
    /// "ALL", in any case, grants every achievement. Anything else goes to the helper's string
    /// overload. Each reply depends on the helper's boolean result.
    /// </summary>
    private string GiveSteamAchievement(string[] args)
    {
        if (Int32.TryParse(args[1], out var intAchi))
        {
            // The cast accepts any integer. For example "7" becomes AchievementType value 7
            // whether or not a member has that value.
            var achiType = (AchievementType) intAchi;
            if (AchievementsHelper.GiveAchievement(achiType))
                return $"Sent request to Steam for achievement: {achiType}";
            return $"Steam denied request for achievement: {achiType}";
        }

        if (String.Equals(args[1], "ALL", StringComparison.OrdinalIgnoreCase))
        {
            if (AchievementsHelper.GiveAllAchievements())
                return "Sent request to Steam for ALL achievements";
            return "Steam denied request for ALL achievements";
        }

        if (AchievementsHelper.GiveAchievement(args[1]))
            return "Sent request to Steam for achievement: " + args[1];
        return "Steam denied request for achievement: " + args[1];
    }

    /// <summary>
    /// Same three-way reading as GiveSteamAchievement (integer, "ALL", name), but it calls the
    /// clear methods to revoke.
    /// </summary>
    private string RevokeSteamAchievement(string[] args)
    {
        if (Int32.TryParse(args[1], out var intAchi))
        {
            var achiType = (AchievementType) intAchi;
            if (AchievementsHelper.ClearAchievement(achiType))
                return $"Sent request to Steam to revoke achievement: {achiType}";
            return $"Steam denied request to revoke achievement: {achiType}";
        }

        if (String.Equals(args[1], "ALL", StringComparison.OrdinalIgnoreCase))
        {
            if (AchievementsHelper.ClearAllAchievements())
                return "Sent request to Steam to revoke ALL achievements";
            return "Steam denied request to revoke ALL achievements";
        }

        if (AchievementsHelper.ClearAchievement(args[1]))
            return "Sent request to Steam to revoke achievement: " + args[1];
        return "Steam denied request to revoke achievement: " + args[1];
    }

    /// <summary>
    /// Writes the current profile to disk and replies with the profile name and the save file's
    /// first name. Arguments are ignored.
    /// </summary>
    private string SaveGame(string[] args)
    {
        PlayerProfileData.Instance.SaveToFile();
        return
            "Saving player profile: " + PlayerProfileData.Instance.ProfileName +
            " to file: " + PlayerProfileData.Instance.SaveGameData.SaveFileFirstName;
    }

    /// <summary>
    /// With a profile name, loads that profile and replaces PlayerProfileData.Instance only if
    /// loading returned non-null. With no name, loads the default profile; the reply and scene
    /// choice then read PlayerProfileData.Instance after that call. In both cases the next scene is
    /// the map if a campaign is running and the base otherwise. Tokens after the name are ignored.
    /// </summary>
    private string LoadGame(string[] args)
    {
        if (args.Length > 1)
        {
            var desiredProfileName = args[1];
            var playerProfileData = SaveGamesHelper.LoadPlayerProfileData(desiredProfileName);
            if (playerProfileData != null)
            {
                // Assigned before the scene load is requested, so the scene that loads reads the
                // new profile.
                PlayerProfileData.Instance = playerProfileData;
                if (playerProfileData.HasCampaignRunning)
                    SingletonMonoBehaviour<SceneLoader>.Instance.LoadScene("GeneratedMap");
                else
                    SingletonMonoBehaviour<SceneLoader>.Instance.LoadScene("MainBase");
                return $"Loaded player profile: {playerProfileData.ProfileName.WrapInDebugColorTag(Color.yellow)}" +
                       $" from file: {playerProfileData.SaveGameData.SaveFileFirstName}";
            }

            return "Failed to load player profile: " +
                   desiredProfileName.WrapInDebugColorTag(Color.yellow);
        }

        SaveGamesHelper.LoadDefaultPlayerProfileData();
        if (PlayerProfileData.Instance.HasCampaignRunning)
            SingletonMonoBehaviour<SceneLoader>.Instance.LoadScene("GeneratedMap");
        else
            SingletonMonoBehaviour<SceneLoader>.Instance.LoadScene("MainBase");

        return "Loaded default player profile: " +
               PlayerProfileData.Instance.ProfileName.WrapInDebugColorTag(Color.yellow) +
               " from file: " + PlayerProfileData.Instance.SaveGameData.SaveFileFirstName;
    }

    /// <summary>
    /// With no argument, the hero is healed by a 10000-point HealEffect run through EffectHelper,
    /// and the hero then applies the AddedHpPoints that the effect recorded. The amount actually
    /// added is therefore what the effect calculation produced. Numeric values are clamped to [0,
    /// ModifiedMaxHp]: with a max of 60, "b_hp 999" sets 60 and "b_hp -5" sets 0.
    /// </summary>
    private string ChangeHealthPoints(string[] args)
    {
        /*
         * b_hp		                    sets current hp points of user to max
         * b_hp N		                sets current hp points of user to N
         * b_hp enemy                   sets current hp points of enemy to max
         * b_hp enemy N                 sets current hp points of enemy to N
         */
        if (args.Length == 1)
        {
            HealEffect heal = new HealEffect() {Value = 10000f};
            var hero = GetCurrentHero();
            var result = new AbilityResult();
            EffectHelper.ApplyEffect(heal, hero, result);
            // Reads the first character result, so it relies on ApplyEffect having recorded an
            // entry for the hero at index 0.
            hero.ApplyHpChange(result.CharactersAbilityResult[0].AddedHpPoints);

            UpdateHealthArmorUi();

            return "Hero health changed to max";
        }

        if (args.Length == 2 || args.Length == 3)
        {
            var firstArg = args[1];
            // Named thirdArg because it is the third token; it holds the value after "enemy", or
            // empty when there are only two tokens.
            var thirdArg = args.Length == 3 ? args[2] : string.Empty;

            // A numeric first argument always targets the hero, even when a third token follows:
            // "b_hp 5 x" sets the hero's HP to 5.
            if (Int32.TryParse(firstArg, out var newHp))
            {
                var hero = GetCurrentHero();
                hero.CurrentHp = Mathf.Clamp(newHp, 0, hero.ModifiedMaxHp);

                UpdateHealthArmorUi();
                return $"Hero health changed to {hero.CurrentHp}";
            }

            if (firstArg == "enemy")
            {
                var enemy = GameData.Current.BattleData.CurrentEnemy;

                // "b_hp enemy abc" fails this parse and has three tokens, so it skips the max
                // branch below and ends as FORMAT_ERROR.
                if (!string.IsNullOrEmpty(thirdArg) &&
                    Int32.TryParse(thirdArg, out newHp))
                {
                    enemy.CurrentHp = Mathf.Clamp(newHp, 0, enemy.ModifiedMaxHp);

                    UpdateHealthArmorUi();
                    return $"Enemy health changed to {enemy.CurrentHp}";
                }

                if (args.Length == 2)
                {
                    // Sets the enemy's HP directly to its max, without the effect pipeline the
                    // hero branch uses.
                    enemy.CurrentHp = enemy.ModifiedMaxHp;

                    UpdateHealthArmorUi();
                    return $"Enemy health changed to {enemy.CurrentHp}";
                }
            }

            return FORMAT_ERROR;
        }

        return FORMAT_ERROR;
    }

    /// <summary>
    /// Finds the HeroStatusPanel instances with FindObjectsOfType and refreshes each one. HP and
    /// armor handlers call it after writing the fields directly, because those writes don't redraw
    /// the panels by themselves.
    /// </summary>
    void UpdateHealthArmorUi()
    {
        var heroHpPanels = Object.FindObjectsOfType(typeof(HeroStatusPanel)) as HeroStatusPanel[];
        for (int i = 0; i < heroHpPanels.Length; i++)
        {
            heroHpPanels[i].UpdateStats();
        }
    }

    /// <summary>
    /// Mirrors ChangeHealthPoints for armor. The no-argument form applies a 10000-point ArmorEffect
    /// through EffectHelper; numeric values are clamped to [0, ArmorCap], for example "b_armor
    /// enemy 50" with a cap of 20 sets 20.
    /// </summary>
    private string ChangeArmor(string[] args)
    {
        /*
         * b_armor		                    sets current armor points of user to cap
         * b_armor N		                sets current armor points of user to N
         * b_armor enemy                   sets current armor points of enemy to cap
         * b_armor enemy N                 sets current armor points of enemy to N
         */
        if (args.Length == 1)
        {
            ArmorEffect armor = new ArmorEffect() {Value = 10000};
            var hero = GetCurrentHero();
            var result = new AbilityResult();
            EffectHelper.ApplyEffect(armor, hero, result);
            // As with healing, the first character result must be the hero's entry.
            hero.ApplyArmorChange(result.CharactersAbilityResult[0].AddedArmorPoints);

            UpdateHealthArmorUi();

            return "Hero armor changed to max";
        }

        if (args.Length == 2 || args.Length == 3)
        {
            var firstArg = args[1];
            var thirdArg = args.Length == 3 ? args[2] : string.Empty;

            if (Int32.TryParse(firstArg, out var newArmor))
            {
                var hero = GetCurrentHero();
                hero.CurrentArmor = Mathf.Clamp(newArmor, 0, hero.ArmorCap);

                UpdateHealthArmorUi();
                return $"Hero armor changed to {hero.CurrentArmor}";
            }

            if (firstArg == "enemy")
            {
                var enemy = GameData.Current.BattleData.CurrentEnemy;

                if (!string.IsNullOrEmpty(thirdArg) &&
                    Int32.TryParse(thirdArg, out newArmor))
                {
                    enemy.CurrentArmor = Mathf.Clamp(newArmor, 0, enemy.ArmorCap);

                    UpdateHealthArmorUi();
                    return $"Enemy armor changed to {enemy.CurrentArmor}";
                }

                if (args.Length == 2)
                {
                    enemy.CurrentArmor = enemy.ArmorCap;

                    UpdateHealthArmorUi();
                    return $"Enemy armor changed to {enemy.CurrentArmor}";
                }
            }

            return FORMAT_ERROR;
        }

        return FORMAT_ERROR;
    }

    /// <summary>
    /// Reports the flag with no argument. With one argument, accepts only lowercase "true" or
    /// "false"; any other count gives FORMAT_ERROR.
    /// </summary>
    private string SwitchGodmode(string[] args)
    {
        if (args.Length == 1)
        {
            return $"God mode state: {IsGodModeOn}";
        }

        if (args.Length == 2)
        {
            if (args[1] == "true")
            {
                IsGodModeOn = true;
                return $"God mode state: {IsGodModeOn}";
            }

            if (args[1] == "false")
            {
                IsGodModeOn = false;
                return $"God mode state: {IsGodModeOn}";
            }

            return FORMAT_ERROR;
        }

        return FORMAT_ERROR;
    }

    /// <summary>
    /// Applies a -10000 HP change to the current enemy, then asks the idle player state to redraw
    /// cards if one is found. The reply shows whether that redraw happened; the HP change is
    /// applied either way.
    /// </summary>
    private string Kill(string[] args)
    {
        var enemy = GameData.Current.BattleData.CurrentEnemy;
        if (enemy != null)
        {
            enemy.ApplyHpChange(-10000);

            var playerStateIdle = Object.FindObjectOfType<PlayerStateIdle>();
            if (playerStateIdle != null)
            {
                playerStateIdle.ForceRedrawCards();
                return "Enemy killed";
            }
            else
            {
                return "Applied HP change";
            }
        }

        return "Couldn't find the enemy";
    }

    /// <summary>
    /// Shared by b_addcard and m_addcard, told apart by args[0]. In battle, "draw ID" unlocks the
    /// ability and adds it to the hero pool, "discard ID" puts a new card in the discard pile, and
    /// a bare "ID" draws it into hand at once. On the map, "m_addcard ID" only unlocks the ability
    /// on the hero. Unknown ids list every hero ability id.
    /// </summary>
    private string AddCard(string[] arguments)
    {
        StringBuilder sb = new StringBuilder();
        if (arguments.Length >= 2)
        {
            var handCardManager = HandCardsManager.Instance;
            // args[0] was lowercased by ForwardCommand, so it can be compared with the lowercase
            // table keys.
            var command = arguments[0];
            var action = arguments[1];
            Ability abilityFromDatabase = null;
            if (command == "b_addcard")
            {
                if (action == "draw")
                {
                    // "draw" needs exactly three tokens; "b_addcard draw" alone or with extra
                    // tokens gives FORMAT_ERROR.
                    if (arguments.Length == 3)
                    {
                        var desiredAbilityId = arguments[2];
                        abilityFromDatabase = AbilityDatabase.GetAbilityById(desiredAbilityId);
                        if (abilityFromDatabase != null)
                        {
                            // Only this draw form also unlocks the ability on the hero; the
                            // discard and direct-draw forms leave the unlocked list alone.
                            GetCurrentHero().AddUnlockedAbility(abilityFromDatabase, true);
                            var cardData = new AbilityData()
                            {
                                Id = desiredAbilityId,
                                Owner = GetCurrentHero()
                            };
                            // The card only joins the pool, and the pile counters are refreshed to
                            // match; it doesn't enter the hand.
                            GameData.Current.BattleData.HeroesAbilityPool.Add(cardData);
                            handCardManager.UpdateDrawAndDiscardPilesCounts();
                            return "Adding card " + desiredAbilityId + " to draw pile.";
                        }
                        else
                        {
                            sb.AppendLine("Can't find card: " + desiredAbilityId);
                            DisplayAllAvailableCards(sb);
                            return sb.ToString();
                        }
                    }

                    return FORMAT_ERROR;
                }

                if (action == "discard")
                {
                    // The discard branch reads args[2] without first checking the token count the
                    // way the draw branch does.
                    var desiredAbilityId = arguments[2];
                    abilityFromDatabase = AbilityDatabase.GetAbilityById(desiredAbilityId);
                    if (abilityFromDatabase != null)
                    {
                        var skillsPanel = Object.FindObjectOfType<PlayerSkillsPanel>();
                        var cardData = new AbilityData()
                        {
                            Id = desiredAbilityId,
                            Owner = GetCurrentHero()
                        };
                        // Order: make a hand-card item and register it with the manager, add the
                        // card to the pool, remove it from the skills panel, then put it in the
                        // discard pile and refresh the counters.
                        var handCardData = handCardManager.GetNewCardListItemForAbility(cardData);
                        handCardManager.RegisterHandCardData(handCardData);
                        GameData.Current.BattleData.HeroesAbilityPool.Add(cardData);
                        skillsPanel.RemoveAbilities(new List<AbilityData>() {cardData});
                        GameData.Current.BattleData.HeroesDiscardPile.Add(cardData);
                        handCardManager.UpdateDrawAndDiscardPilesCounts();

                        return "Adding card " + desiredAbilityId + " to discard pile.";
                    }
                    else
                    {
                        sb.AppendLine("Can't find card: " + desiredAbilityId);
                        DisplayAllAvailableCards(sb);
                        return sb.ToString();
                    }
                }

                // Any other second token is taken as the card id, so an ability whose id is
                // literally "draw" or "discard" can't be drawn this way.
                var desiredAbilityId2 = arguments[1];
                abilityFromDatabase = AbilityDatabase.GetAbilityById(desiredAbilityId2);
                if (abilityFromDatabase != null)
                {
                    var cardData = new AbilityData()
                    {
                        Id = desiredAbilityId2,
                        Owner = GetCurrentHero()
                    };
                    GameData.Current.BattleData.HeroesAbilityPool.Add(cardData);
                    // Draws this single card straight into the hand, after it was added to the
                    // pool.
                    handCardManager.DrawCards(new AbilityData[] {cardData});
                    return "Drawing spawned " + desiredAbilityId2 + " card";
                }
                else
                {
                    sb.AppendLine("Can't find card: " + desiredAbilityId2);
                    DisplayAllAvailableCards(sb);
                    return sb.ToString();
                }
            }
            else if (command == "m_addcard")
            {
                abilityFromDatabase = AbilityDatabase.GetAbilityById(arguments[1]);
                if (abilityFromDatabase != null)
                {
                    GetCurrentHero().AddUnlockedAbility(abilityFromDatabase, true);
                    return "Card " + abilityFromDatabase.Id + " " + abilityFromDatabase.Name +
                           " added. (hardcoded for first hero, system for more heroes not implemented yet)";
                }
                else
                {
                    sb.AppendLine("Can't find card: " + arguments[1]);
                    DisplayAllAvailableCards(sb);
                    return sb.ToString();
                }
            }
            else
            {
                return FORMAT_ERROR;
            }
        }
        else
            return FORMAT_ERROR;
    }

    /// <summary>
    /// Appends every hero ability id, each followed by a tab, on one line. If the database returns
    /// null, the builder is left as it was.
    /// </summary>
    private string DisplayAllAvailableCards(StringBuilder sb)
    {
        var abilitiesFromDb = AbilityDatabase.GetAllHeroAbilities();
        if (abilitiesFromDb != null)
        {
            for (int index = 0; index < abilitiesFromDb.Count; index++)
            {
                sb.AppendFormat("{0}\t", abilitiesFromDb[index].Id);
            }
        }

        return sb.ToString();
    }

    /// <summary>
    /// Needs exactly one card id. Removes it only from the hero's EquippedAbilities, and replies
    /// that the hero lacks the card if it isn't in that list.
    /// </summary>
    private string RemoveCard(string[] args)
    {
        StringBuilder sb = new StringBuilder();
        if (args.Length == 2)
        {
            var abilityFromDatabase = AbilityDatabase.GetAbilityById(args[1]);
            if (abilityFromDatabase != null)
            {
                var hero = GetCurrentHero();
                if (hero.EquippedAbilities.Contains(abilityFromDatabase.Id))
                {
                    hero.EquippedAbilities.Remove(abilityFromDatabase.Id);
                    return "Card " + abilityFromDatabase.Id + " " + abilityFromDatabase.Name +
                           " removed. (hardcoded for first hero, system for more heroes not implemented yet)";
                }
                else
                {
                    return "You don't have card " + abilityFromDatabase.Id + " " + abilityFromDatabase.Name +
                           " (hardcoded for first hero, system for more heroes not implemented yet)";
                }
            }
            else
            {
                // Here the card list comes before the error line, unlike the other handlers, which
                // write the error first.
                DisplayAllAvailableCards(sb);
                sb.AppendLine("Can't find card: " + args[1]);
                return sb.ToString();
            }
        }
        else
            return FORMAT_ERROR;
    }

    /// <summary>
    /// Passes the parsed value to AddSoulshards as a change, not a new total, and replies with the
    /// resulting total.
    /// </summary>
    private string ChangeSoulshards(string[] args)
    {
        if (args.Length == 2)
        {
            var number = TextToolbox.ParseNumber(args[1], true);
            GameData.Current.CampaignData.AddSoulshards(number);
            return $"Changed Soulshards by: {number}, current value: {GameData.Current.CampaignData.Soulshards}";
        }

        return FORMAT_ERROR;
    }

    /// <summary>
    /// Same pattern as soulshards: the parsed value goes to AddObols as a change and the reply
    /// shows the new total.
    /// </summary>
    private string ChangeObols(string[] args)
    {
        if (args.Length == 2)
        {
            var number = TextToolbox.ParseNumber(args[1], true);
            GameData.Current.CampaignData.AddObols(number);
            return $"Changed Obols by: {number}, current value: {GameData.Current.CampaignData.Obols}";
        }

        return FORMAT_ERROR;
    }

    /// <summary>
    /// Form is "changeresource TYPE AMOUNT". Any other token count gives FORMAT_ERROR.
    /// </summary>
    private string ChangeResource(string[] args)
    {
        if (args.Length == 3)
        {
            // Resource names parse case-insensitively. Undefined and Unspecified are rejected because
            // they are not real resources.
            if (!Enum.TryParse(args[1], true, out ResourceType currency) || currency == ResourceType.Undefined ||
                currency == ResourceType.Unspecified)
            {
                return "Cannot parse resource type of: " + args[1] + ", available resource types: " +
                       ResourcesHelper.AllSpecifiedResourceTypes.ContentsToString(", ") +
                       " (case insensitive)";
            }

            // The amount is parsed only after the resource type has passed validation.
            var number = TextToolbox.ParseNumber(args[2], true);
            ResourcesHelper.ChangeResource(currency, number);
            return $"Changed {currency} by: {number}";
        }

        return FORMAT_ERROR;
    }

    /// <summary>
    /// Only a second token equal to "all" (any case) clears every tutorial. No argument, or any
    /// other word, resets only the tips, so "cleartutorials x" behaves like "cleartutorials". The
    /// profile is saved at once so the reset persists.
    /// </summary>
    private string ClearTutorials(string[] args)
    {
        var resetTipsOnly = args.Length < 2 || !args[1].Equals("all", StringComparison.OrdinalIgnoreCase);
        PlayerProfileHelper.TutorialsData.ClearAllTutorials(resetTipsOnly);
        PlayerProfileData.Instance.SaveToFile();

        return "Unchecked all seen tutorials";
    }

    /// <summary>
    /// Changes one stat on the campaign hero by the parsed amount; names are matched
    /// case-insensitively against the branches below. failureReport starts as the error text and is
    /// overwritten when a branch matches, so one variable holds whichever reply applies.
    /// </summary>
    private string ChangeCharacterStatistic(string[] args)
    {
        if (args.Length == 3)
        {
            var currentHero = GameData.Current.CampaignData.Hero;
            // The amount is parsed before the stat name is checked.
            var amount = TextToolbox.ParseNumber(args[2], true);
            var failureReport = $"Couldn't find stat \"{args[1]}\" to change; " +
                                "allowed stats: Attack, Dodge, " +
                                "Procetion, Dexterity, Will, " +
                                "Dominatin, Accuracy (case insensitive)";
            if (String.Equals(args[1], "Attack", StringComparison.OrdinalIgnoreCase))
            {
                currentHero.Attack += amount;
                failureReport = $"Changed Attack by {amount}";
            }
            else if (String.Equals(args[1], "Dodge", StringComparison.OrdinalIgnoreCase))
            {
                currentHero.DodgeChance += amount;
                failureReport = $"Changed Dodge chance by {amount}";
            }
            else if (String.Equals(args[1], "Protection", StringComparison.OrdinalIgnoreCase))
            {
                currentHero.Protection += amount;
                failureReport = $"Changed Protection by {amount}";
            }
            else if (String.Equals(args[1], "Dexterity", StringComparison.OrdinalIgnoreCase))
            {
                currentHero.Dexterity += amount;
                failureReport = $"Changed Dexterity by {amount}";
            }
            else if (String.Equals(args[1], "Will", StringComparison.OrdinalIgnoreCase))
            {
                currentHero.Will += amount;
                failureReport = $"Changed Will by {amount}";
            }
            else if (String.Equals(args[1], "Domination", StringComparison.OrdinalIgnoreCase))
            {
                currentHero.Domination += amount;
                failureReport = $"Changed Domination by {amount}";
            }
            else if (String.Equals(args[1], "Accuracy", StringComparison.OrdinalIgnoreCase))
            {
                currentHero.Accuracy += amount;
                failureReport = $"Changed Accuracy by {amount}";
            }

            return failureReport;
        }

        return FORMAT_ERROR;
    }

    /// <summary>
    /// Sets the enemy's defeat count to the parsed number, replacing it rather than adding to it.
    /// The enemy id is stored as typed, without a database check.
    /// </summary>
    private string ChangeKillsCount(string[] args)
    {
        if (args.Length == 3)
        {
            var enemyId = args[1];
            var count = TextToolbox.ParseNumber(args[2], true);

            PlayerProfileData.Instance.PlayerMetaProgressionData.DefeatedEnemies[enemyId] = count;
            return $"Changed enemy \"{enemyId}\" kills count to: {count}";
        }

        return FORMAT_ERROR;
    }

    /// <summary>
    /// Accepts one soul id (a third token is ignored), matched exactly against the keys of the
    /// souls dictionary. If the hero already has the soul in AllDamned, nothing is added. Otherwise
    /// the id goes to DamnedHelper, whose boolean-free call leaves the reply as "added".
    /// </summary>
    private string AddSpirit(string[] args)
    {
        StringBuilder sb = new StringBuilder();
        var souls = SoulsDatabase.GetSoulsDict();
        var hero = GetCurrentHero();
        if (args.Length >= 2 && args.Length <= 3)
        {
            var desiredSoulId = args[1];
            if (souls.ContainsKey(desiredSoulId))
            {
                if (hero.AllDamned.Contains(desiredSoulId))
                {
                    return "Hero already has soul " + desiredSoulId;
                }

                DamnedHelper.AddDefaultCharactersActiveDamnedIfPossible(desiredSoulId);
                return "Soul " + desiredSoulId + " added";
            }
            else
            {
                sb.AppendLine("Can't find soul: " + desiredSoulId);
                DisplayAllSouls(sb);
                return sb.ToString();
            }
        }

        return FORMAT_ERROR;
    }

    /// <summary>
    /// Needs exactly one known soul id that the hero has. Removal is tried with false first and
    /// with true only if that fails, because || stops at the first success.
    /// </summary>
    private string RemoveSpirit(string[] args)
    {
        StringBuilder sb = new StringBuilder();
        var souls = SoulsDatabase.GetSoulsDict();
        var hero = GetCurrentHero();
        if (args.Length == 2)
        {
            var desiredSoulId = args[1];
            if (souls.ContainsKey(desiredSoulId))
            {
                if (hero.AllDamned.Contains(desiredSoulId))
                {
                    if (hero.RemoveDamned(desiredSoulId, false) || hero.RemoveDamned(desiredSoulId, true))
                    {
                        return "Soul " + desiredSoulId + " removed";
                    }
                    else
                    {
                        return "Soul " + desiredSoulId + " couldn't be found";
                    }
                }
                else
                {
                    return "Hero doesn't have " + desiredSoulId + " soul";
                }
            }
            else
            {
                sb.AppendLine("Can't find soul: " + desiredSoulId);
                DisplayAllSouls(sb);
                return sb.ToString();
            }
        }

        return FORMAT_ERROR;
    }

    /// <summary>
    /// Appends every soul id, each followed by a tab; a null dictionary leaves the builder
    /// unchanged.
    /// </summary>
    private string DisplayAllSouls(StringBuilder sb)
    {
        var souls = SoulsDatabase.GetSoulsDict();
        if (souls != null)
        {
            foreach (var kvp in souls)
            {
                sb.AppendFormat("{0}\t", kvp.Key);
            }
        }

        return sb.ToString();
    }

    /// <summary>
    /// "b_status enemy NAME N" needs exactly four tokens; "b_status NAME N" needs three and targets
    /// the hero. Names parse case-insensitively. If an effect of that type exists, its Value and
    /// Counter are both overwritten; otherwise a new effect is added with both set to N. The
    /// owner's status panel is refreshed afterwards.
    /// </summary>
    private string ChangeStatus(string[] args)
    {
        //b_status enemy Mark 3
        //b_status Mark 3
        if (args.Length >= 2)
        {
            var strStatus = "";
            // The initial value is only a placeholder; Enum.TryParse overwrites it before it is
            // read.
            var stateToSet = StatusEffectType.Armorsmith;
            var statusValueString = "";
            StringBuilder sb = new StringBuilder();
            // "b_status enemy Mark" has three tokens, so it goes to the hero branch, which tries
            // to parse "enemy" as a status name.
            if (args[1] == "enemy" && args.Length == 4)
            {
                strStatus = args[2];
                statusValueString = args[3];
                var value = 0;
                var enemy = GameData.Current.BattleData.CurrentEnemy;
                if (Enum.TryParse(strStatus, true, out stateToSet) && Int32.TryParse(statusValueString, out value))
                {
                    var effect = enemy.StatusEffects.Find(x => x.Type == stateToSet);
                    if (effect == null)
                    {
                        effect = new StatusEffect {Type = stateToSet, Value = value, Counter = value};
                        enemy.StatusEffects.Add(effect);
                    }
                    else
                    {
                        effect.Value = value;
                        effect.Counter = value;
                    }

                    enemy.View.RefreshStatEffectsPanel();

                    return $"Enemy status {stateToSet} set to {value}";
                }
                else
                {
                    sb.AppendLine("Can't find status effect enum or wrong value.");
                    DisplayStatusEffects(sb);
                    return sb.ToString();
                }
            }
            else if (args.Length == 3)
            {
                strStatus = args[1];
                statusValueString = args[2];
                var value = 0;
                if (Enum.TryParse(strStatus, true, out stateToSet) && int.TryParse(statusValueString, out value))
                {
                    var hero = GetCurrentHero();
                    var effect = hero.StatusEffects.Find(x => x.Type == stateToSet);
                    if (effect == null)
                    {
                        effect = new StatusEffect {Type = stateToSet, Value = value, Counter = value};
                        hero.StatusEffects.Add(effect);
                    }
                    else
                    {
                        effect.Value = value;
                        effect.Counter = value;
                    }

                    hero.View.RefreshStatEffectsPanel();

                    return $"Status {stateToSet} set to {value}";
                }
                else
                {
                    sb.AppendLine("Can't find status effect enum or wrong value.");
                    DisplayStatusEffects(sb);
                    return sb.ToString();
                }
            }

            return FORMAT_ERROR;
        }

        return FORMAT_ERROR;
    }

    /// <summary>
    /// Appends every StatusEffectType name, each followed by a tab, so a failed b_status shows the
    /// valid names.
    /// </summary>
    private string DisplayStatusEffects(StringBuilder sb)
    {
        var effectTypes = ((StatusEffectType[]) Enum.GetValues(typeof(StatusEffectType)));
        for (int index = 0; index < effectTypes.Length; index++)
        {
            sb.AppendFormat("{0}\t", effectTypes[index].ToString());
        }

        return sb.ToString();
    }

    /// <summary>
    /// Only the exact lowercase "enemy" or no argument is accepted. The status list is replaced
    /// with a new empty list rather than cleared, so code holding the old list reference still sees
    /// the old entries.
    /// </summary>
    private string ClearStatuses(string[] args)
    {
        if (args.Length == 2 && args[1] == "enemy")
        {
            var enemy = GameData.Current.BattleData.CurrentEnemy;
            enemy.StatusEffects = new List<StatusEffect>();
            enemy.View.RefreshStatEffectsPanel();
            return "Enemy statuses cleared";
        }
        else if (args.Length == 1)
        {
            var hero = GetCurrentHero();
            hero.StatusEffects = new List<StatusEffect>();
            hero.View.RefreshStatEffectsPanel();
            return "Hero statuses cleared";
        }

        return FORMAT_ERROR;
    }

    /// <summary>
    /// Slab indices map as 0 left, 1 center, 2 right, and each rotation is paired with
    /// AIHelper.DebugSwitchAbilityWithIndex for the same index. With no argument all three turn;
    /// the slabs rotate in the order 0, 2, 1 while the AI switches run 0, 1, 2. Card visuals are
    /// refreshed after every form.
    /// </summary>
    private string TurnStele(string[] args)
    {
        var stelaManager = SingletonMonoBehaviour<SacrumProfanumActionPanel>.Instance;
        if (args.Length == 1)
        {
            stelaManager.RotateSlab(0);
            stelaManager.RotateSlab(2);
            stelaManager.RotateSlab(1);
            AIHelper.DebugSwitchAbilityWithIndex(0);
            AIHelper.DebugSwitchAbilityWithIndex(1);
            AIHelper.DebugSwitchAbilityWithIndex(2);
            UpdateCardVisuals();
            return "Turning all stelas";
        }
        else if (args.Length == 2)
        {
            var direction = args[1];
            // Direction words are compared case-sensitively, and in the single-stela forms the AI
            // switch runs before the slab rotation.
            if (direction == "left")
            {
                AIHelper.DebugSwitchAbilityWithIndex(0);
                stelaManager.RotateSlab(0);
                UpdateCardVisuals();
                return "Turning left stela";
            }
            else if (direction == "right")
            {
                AIHelper.DebugSwitchAbilityWithIndex(2);
                stelaManager.RotateSlab(2);
                UpdateCardVisuals();
                return "Turning right stela";
            }
            else if (direction == "center")
            {
                AIHelper.DebugSwitchAbilityWithIndex(1);
                stelaManager.RotateSlab(1);
                UpdateCardVisuals();
                return "Turning center stela";
            }

            return FORMAT_ERROR;
        }

        return FORMAT_ERROR;
    }

    /// <summary>
    /// Sets the count to the parsed number instead of adding to it; tokens after the first argument
    /// are ignored. The reply reads the property back, so it shows whatever the setter stored.
    /// </summary>
    private string SetNewRunPlusCount(string[] args)
    {
        if (args.Length < 2)
        {
            return FORMAT_ERROR;
        }

        var number = TextToolbox.ParseNumber(args[1], true);
        GameData.Current.CampaignData.NewRunPlusCount = number;

        return $"Changed New Run Plus count to: {GameData.Current.CampaignData.NewRunPlusCount}";
    }

    /// <summary>
    /// Refreshes the first PlayerSkillsPanel that FindObjectOfType returns, so the cards show the
    /// state after the stelae turned.
    /// </summary>
    private void UpdateCardVisuals()
    {
        var skillsPanel = Object.FindObjectOfType<PlayerSkillsPanel>();
        skillsPanel.RefreshLi();
    }

    /// <summary>
    /// Every hero command acts on the single hero in the campaign data, in whatever scene the
    /// command runs.
    /// </summary>
    CoreGame.Data.Characters.Hero GetCurrentHero()
    {
        return GameData.Current.CampaignData.Hero;
    }

    /// <summary>
    /// Returns an empty string on success and an error message on failure, so callers test for
    /// empty instead of a bool. For example "abc" with varName "hp" gives "Parse error: wrong
    /// &lt;hp&gt; value."
    /// </summary>
    private string TryGetIntValue(string strToParse, out int outputInt, string varName)
    {
        if (!int.TryParse(strToParse, out outputInt))
        {
            return $"{PARSE_ERROR}: wrong <{varName}> value.";
        }

        return string.Empty;
    }

    /// <summary>
    /// Same empty-string rule as TryGetIntValue; bool.TryParse accepts "true" or "false" in any
    /// case.
    /// </summary>
    private string TryGetBoolValue(string strToParse, out bool outputBool, string varName)
    {
        if (!bool.TryParse(strToParse, out outputBool))
        {
            return $"{PARSE_ERROR}: wrong <{varName}> value.";
        }

        return string.Empty;
    }

    /// <summary>
    /// Runs the parse first and returns its message on failure. Only then does it invoke the
    /// condition, so a caller's lambda that captures the same local passed as outputInt sees the
    /// parsed value.
    /// </summary>
    private string TryGetIntValueWithCondition(string strToParse, out int outputInt, string varName, Condition condition,
        string conditionErrorMessage)
    {
        var intParseResult = TryGetIntValue(strToParse, out outputInt, varName);
        if (!intParseResult.Equals(string.Empty))
        {
            return intParseResult;
        }

        if (!condition.Invoke())
        {
            return conditionErrorMessage;
        }

        return string.Empty;
    }

    /// <summary>
    /// Handler signature: receives the whole token array, command name at index 0, and returns the
    /// console reply.
    /// </summary>
    private delegate string Command(string[] args);

    /// <summary>
    /// Takes no parameters, so any value it checks must be captured by the lambda.
    /// </summary>
    private delegate bool Condition();
}
