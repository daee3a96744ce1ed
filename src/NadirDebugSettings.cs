using UnityEngine;

/// <summary>
/// Debug settings flags to ease up the debugging process
/// </summary>
public class NadirDebugSettings
{
    /// <summary>
    /// Each key is a PlayerPrefs-style name; renaming one detaches it from any value already stored
    /// under the old name.
    /// </summary>
    public const string BattleDebugPreferenceKey = "Battle debug preference";
    public const string SaveSystemDebugPreferenceKey = "Save system debug preference";
    public const string MapGeneratorDebugPreferenceKey = "Map generator debug preference";
    public const string EncounterBalancerDebugPreferenceKey = "Encounter balancer debug preference";
    public const string DamnedDebugPreferenceKey = "Damned debug preference";


    /// <summary>
    /// Used to debug logic of battle, use <see cref="NadirLogger.LogWarning(bool, Object, string)"/> to nest relevant logs
    /// </summary>
    public static bool BattleDebug
    {
        get
        {
            // Every flag reads through its own Active method, so switching a flag means editing
            // only that method.
            return BattleDebugActive();
        }
    }

    /// <summary>
    /// Used to debug logic of save system, use <see cref="NadirLogger.LogWarning(bool, Object, string)"/> to nest relevant logs
    /// </summary>
    public static bool SaveSystemDebug
    {
        get
        {
            return SaveSystemDebugActive();
        }
    }

    /// <summary>
    /// Used to debug logic of map generator, use <see cref="NadirLogger.LogWarning(bool, Object, string)"/> to nest relevant logs
    /// </summary>
    public static bool MapGeneratorDebug
    {
        get
        {
            return MapGeneratorDebugActive();
        }
    }

    /// <summary>
    /// Used to activate and deactivate debug prints for encounter balancer
    /// </summary>
    public static bool EncounterBalancerDebug
    {
        get
        {
            return EncounterBalancerDebugActive();
        }
    }

    /// <summary>
    /// Used to debug file editing attept throwing exception.
    /// </summary>
    public static bool DamnedDebug
    {
        get
        {
            return DamnedDebugActive();
        }
    }

    /// <summary>
    /// All five Active methods return true, so every debug flag is currently on and every guarded
    /// log prints.
    /// </summary>
    static bool BattleDebugActive()
    {
        return true;
    }

    static bool SaveSystemDebugActive()
    {
        return true;
    }

    static bool MapGeneratorDebugActive()
    {
        return true;
    }


    static bool EncounterBalancerDebugActive()
    {
        return true;
    }

    static bool DamnedDebugActive()
    {
        return true;
    }
}
