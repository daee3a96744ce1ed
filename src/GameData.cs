/*
 * Per-profile game state holding the campaign data, battle rewards and a non-serialized battle
 * data object, reached through Current via PlayerProfileData.Instance. Initialize must run before
 * use: it initializes the campaign data, then creates an achievements monitor bound to it. A flag
 * turns later calls into no-ops. SaveData and AssertData pass straight through to the campaign
 * data.
 */
using System;
using UnityEngine;
using Achievements;

[Serializable]
public class GameData
{
    // Start Flags
    public bool CampaignStarted;
    private CampaignData _campaignData;
    public BattleRewardsData RewardsData = new BattleRewardsData();
    [NonSerialized] public CoreGame.Data.Game.Tactic.BattleData BattleData = new();
    /// <summary>
    /// Not serialized, so a freshly deserialized instance reads false and needs Initialize again.
    /// </summary>
    [NonSerialized] private bool _initialized;
    [NonSerialized] private AchievementsMonitor _achievementsMonitor;
    
    // Statics
    public static GameData Current => PlayerProfileData.Instance.GameData;
    public CampaignData CampaignData => _campaignData;

    public static CampaignMapNodeType CurrentNodeType
    {
        get
        {
            // Returns Unspecified instead of throwing when there is no campaign or no map progress
            // yet.
            if (Current.CampaignData?.MapProgressData == null)
            {
                return CampaignMapNodeType.Unspecified;
            }

            return Current.CampaignData.MapProgressData.CurrentNodeType;
        }
    }

    public GameData(CampaignData campaignData)
    {
        _campaignData = campaignData;
    }

    public void Initialize()
    {
        if (_initialized)
            return;
        
        // Init
        _campaignData.Initialize();
        _achievementsMonitor = new AchievementsMonitor();
        _achievementsMonitor.Initialize(CampaignData);
        _initialized = true;
    }

    public void SaveData()
    {
        _campaignData.SaveData();
    }

    public void AssertData()
    {
        CampaignData.AssertData();
    }
}
