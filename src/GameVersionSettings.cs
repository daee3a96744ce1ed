/*
 * Asset that holds version information: the oldest changeset whose saved player profiles can still
 * be loaded, a prologue flag, and the version and date strings. The version and date getters
 * return the stored fields unchanged, and the setters write those fields directly.
 */
using JetBrains.Annotations;
using UnityEngine;

[CreateAssetMenu(fileName = "Game version", menuName = "Settings/Game version", order = 1282)]
public class GameVersionSettings : ScriptableObject
{
    [Tooltip("Only player profiles saved with version this or later can be loaded.")]
    public int LastCompatibleChangeset = 3666;

    /// <summary>
    /// Serialized in the asset, changed through SetPrologueVersion and read through IsProlog.
    /// </summary>
    [SerializeField]
    private bool _isPrologVersion;
    
    [Tooltip("It's loaded from the current changeset number when building or through \"Tools/Force set version\"."), ReadOnly]
    [SerializeField]
    private string _gameVersion;

    [SerializeField]
    private string _gameDateVersion;
        
    public string GameVersion
    {
        get => GetGameVersion();
        set => _gameVersion = value;
    }

    public string GameDateVersion
    {
        get => GetGameDateVersion();
        set => _gameDateVersion = value;
    }

    public bool IsProlog => _isPrologVersion;

    public void UpdateGameVersion()
    {
    }
    
    public void SetPrologueVersion(bool isPrologue)
    {
        _isPrologVersion = isPrologue;
    }
    
    private string GetGameVersion()
    {
        return _gameVersion;
    }

    private string GetGameDateVersion()
    {
        return _gameDateVersion;
    }
}
