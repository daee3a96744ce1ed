/*
 * Root of the player's save: profile name, save metadata, meta progression and the optional
 * running campaign. The static Instance holds the active profile; assigning it unloads the
 * previous profile, repairs the new one with AssertData and initializes it, while reading it
 * before any assignment creates a fresh profile. Campaign data is swapped through SetGameData or
 * ClearCampaign, which raise unload and assign events around the change.
 */
using System;
using Tools;
using UnityEngine;

[Serializable]
public class PlayerProfileData
{
    static                 PlayerProfileData _playerProfileData;
    public                 string            ProfileName;
    public                 SaveGameData      SaveGameData;
    /// <summary>
    /// Makes Initialize run once per instance, so the meta progression subscription is never
    /// doubled.
    /// </summary>
    [NonSerialized] private bool             _initialized;

    public PlayerProfileData(string profileName = "")
    {
        if (string.IsNullOrEmpty(profileName))
            ProfileName = ApplicationPlatform.GetPlayerName();
        else
            ProfileName = profileName;

        // Field initializers run before this body, so PlayerMetaProgressionData already exists
        // here, and the Instance setter's later Initialize call does nothing for this object.
        Initialize();
    }

    public static PlayerProfileData Instance
    {
        get
        {
            if (_playerProfileData == null)
            {
                _playerProfileData = new PlayerProfileData();
                Debug.LogWarning(
                    "Creating Player Profile Data ad hoc - this should only happen when run directly from a non-Init scene");
            }

            return _playerProfileData;
        }
        set
        {
            if (_playerProfileData != null)
                _playerProfileData.Unload();

            // value must not be null, since AssertData and Initialize are called on it right away.
            _playerProfileData = value;
            // Repairs run before Initialize, so events are wired on corrected data.
            _playerProfileData.AssertData();
            _playerProfileData.Initialize();
        }
    }

    public bool HasCampaignRunning => GameData != null && GameData.CampaignStarted;

    public GameData GameData;

    public PlayerMetaProgressionData PlayerMetaProgressionData = new PlayerMetaProgressionData();

    [field: NonSerialized] public event Action<GameData> OnGameDataUnloaded;
    [field: NonSerialized] public event Action<GameData> OnNewGameDataAssigned;
    [field: NonSerialized] public event Action           OnPlayerProfileUnloaded;

    public void Initialize()
    {
        if (_initialized) return;

        PlayerMetaProgressionData.Initialize();
        // A loaded campaign starts its timer and event wiring with the profile.
        GameData?.Initialize();

        _initialized = true;
    }

    public void Unload()
    {
        OnPlayerProfileUnloaded?.Invoke();
        PlayerMetaProgressionData.Unload();
    }

    public void ClearCampaign()
    {
        // Listeners receive the outgoing GameData before the field is cleared.
        OnGameDataUnloaded?.Invoke(GameData);
        GameData = null;
    }

    public void SaveToFile()
    {
        PlayerMetaProgressionData.SaveData();
        GameData?.SaveData();
        SaveGamesHelper.SavePlayerProfileData(this);
    }

    public void SetGameData(GameData gameData)
    {
        OnGameDataUnloaded?.Invoke(GameData);
        GameData = gameData;
        // Nothing else starts a new run's data: its timer, hero events and achievements monitor.
        GameData?.Initialize();
        OnNewGameDataAssigned?.Invoke(GameData);
    }

    public void AssertData()
    {
        PlayerMetaProgressionData.AssertData();
        GameData?.AssertData();
    }
}
