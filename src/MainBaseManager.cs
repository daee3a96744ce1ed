/*
 * Sets up the main base scene and drives the flow from the new run button, through character and
 * sin selection, to starting a run. Awake initializes the databases and creates one GameData for
 * the pending run. It hands that GameData to both selection panels and the building effects
 * monitor, so they all edit the same object. Panel events switch which panel is visible and change
 * the ambient volume. Continuing from sin selection generates the map, adds building-granted
 * starting cards, stores the data in the profile and loads the map scene. The profile is saved
 * whenever this component is disabled.
 */
using System;
using System.Linq;
using Buildings;
using Cinemachine;
using CoreGame;
using CoreGame.Data;
using CoreGame.Data.Characters;
using Extensions;
using JetBrains.Annotations;
using Tools.Analytics;
using UnityEngine;
using UnityEngine.UI;

public class MainBaseManager : MonoBehaviour
{
    [SerializeField] private Button _newRunButton;

    [SerializeField] private CharacterSelectionPanelManager _characterSelectionPanelManager;

    [SerializeField] private SinTypeSelectionPanelManager _sinTypeSelectionPanelManager;

    [SerializeField] private ResourceAmountIndicatorBehaviour _obolsAmountIndicatorBehaviour;

    [SerializeField] private ResourceAmountIndicatorBehaviour _soulshardsAmountIndicatorBehaviour;

    private BuildingConstructedMainBaseEffectsMonitor _buildignConstructedMainBaseEffectsMonitor;

    public GameData NewRunGameData { get; private set; }
    
    protected void Awake()
    {
        // Databases are loaded before any of the code below reads heroes, cards or buildings.
        DatabasesInitializer.InitializeImmediate();

        var campaignData = CampaignHelper.CreateCampaign();

        NewRunGameData = new GameData(campaignData);

        _buildignConstructedMainBaseEffectsMonitor = new BuildingConstructedMainBaseEffectsMonitor();

        _buildignConstructedMainBaseEffectsMonitor.Initialize(PlayerProfileHelper.PlayerMetaProgressionData, NewRunGameData, _obolsAmountIndicatorBehaviour, _soulshardsAmountIndicatorBehaviour);

        _characterSelectionPanelManager.Initialize(NewRunGameData);

        _sinTypeSelectionPanelManager.Initialize(NewRunGameData);

        // Listeners are attached only after both panels have been initialized with the run data.
        _newRunButton.onClick.AddListener(NewRunButtonOnClicked);

        _characterSelectionPanelManager.OnPanelContinued += CharacterSelectionPanelManagerPanelContinued;

        _characterSelectionPanelManager.OnPanelBackedOut += CharacterSelectionPanelManagerPanelBackedOut;

        _sinTypeSelectionPanelManager.OnPanelContinued += SinTypeSelectionPanelManagerPanelContinued;

        _sinTypeSelectionPanelManager.OnPanelBackedOut += SinTypeSelectionPanelManagerPanelBackedOut;

        AudioManager.SetAmbientVolumeStatic(GeneralAudioSettings.NormalAmbientVolume);
    }

    public static GeneralAudioSettings GeneralAudioSettings => GameSettings.GeneralAudioSettings;

    private void NewRunButtonOnClicked()
    {
        _characterSelectionPanelManager.Show();

        _sinTypeSelectionPanelManager.Hide();

        // Ambient sound stays quiet while either selection panel is open and returns to normal
        // only when the player backs out of character selection.
        AudioManager.SetAmbientVolumeStatic(GeneralAudioSettings.QuietAmbientVolume);
    }

    private void CharacterSelectionPanelManagerPanelContinued()
    {
        _characterSelectionPanelManager.Hide();
        
        _sinTypeSelectionPanelManager.Show();
    }

    /// <summary>
    /// Backing out of character selection closes both panels and returns to the base view.
    /// </summary>
    private void CharacterSelectionPanelManagerPanelBackedOut()
    {
        _characterSelectionPanelManager.Hide();

        _sinTypeSelectionPanelManager.Hide();

        AudioManager.SetAmbientVolumeStatic(GeneralAudioSettings.NormalAmbientVolume);
    }

    private void SinTypeSelectionPanelManagerPanelContinued()
    {
        _characterSelectionPanelManager.Hide();

        _sinTypeSelectionPanelManager.Hide();

        StartNewRun();
    }

    /// <summary>
    /// Backing out of sin selection goes back to character selection, and the volume stays quiet.
    /// </summary>
    private void SinTypeSelectionPanelManagerPanelBackedOut()
    {
        _characterSelectionPanelManager.Show();

        _sinTypeSelectionPanelManager.Hide();
    }

    private void StartNewRun()
    {
        //Create new run game data

        var selectedSinTypes = _sinTypeSelectionPanelManager.SelectedSinTypes.ToArray();
        
        // The map is generated from the chosen sin types.
        var campaignMapData = CampaignMapDataGenerator.GenerateCampaignMapData(selectedSinTypes);

        NewRunGameData.CampaignData.CampaignMapData = campaignMapData;

        // Starting cards are added before the data is handed to the profile, so the stored run
        // includes building-granted cards.
        SetupStartingDeck(NewRunGameData.CampaignData);

        PlayerProfileData.Instance.SetGameData(NewRunGameData);

        PlayerProfileHelper.PlayerMetaProgressionData.CampaignsStarted++;

        // Requires at least one selected sin type, because First throws on an empty array; the
        // first one is recorded as the last used.
        PlayerProfileHelper.PlayerMetaProgressionData.LastUsedSinType = selectedSinTypes.First();

        NewRunGameData.CampaignStarted = true;
        
        // The run continues in the scene named GeneratedMap.
        SingletonMonoBehaviour<SceneLoader>.Instance.LoadScene("GeneratedMap");
        
        AnalyticsHelper.SendCustomEvent("Run started");
    }

    private void SetupStartingDeck(CampaignData campaignData)
    {
        // Additions go straight into the hero's list, and the assignment after the loop stores
        // that same list back.
        var unlockedOrEquippedAbilitiesIds = campaignData.Hero.DoubeCards;

        // Looks at modules on constructed buildings that target this hero, skipping null modules,
        // heroes, card lists and entries. Duplicates are not checked, so two buildings granting
        // one card add its id twice.
        foreach (var additionalStartingDoubleCard in BuildingsHelper.GetBuildingModulesDataHoldersFromConstructedBuildings<HeroStartingCardsUnlockBuildingModuleDataHolder>()
                     .Where(buildingModuleDataHolder => buildingModuleDataHolder?.TargetHeroDataHolder?.Hero != null && buildingModuleDataHolder.TargetHeroDataHolder.Hero.Id.Equals(campaignData.Hero?.Id) && buildingModuleDataHolder.AdditionalStartingDoubleCardsDataHolders != null)
                     .SelectMany(buildingModuleDataHolder => buildingModuleDataHolder.AdditionalStartingDoubleCardsDataHolders)
                     .Where(doubleCardDataHolder => doubleCardDataHolder != null))
        {
            unlockedOrEquippedAbilitiesIds.Add(additionalStartingDoubleCard.DoubleCard.Id);
        }

        campaignData.Hero.DoubeCards = unlockedOrEquippedAbilitiesIds;

        // The same variable is reused for the unlocked abilities list.
        unlockedOrEquippedAbilitiesIds = campaignData.Hero.UnlockedAbilities;

        foreach (var additionalStartingCard in BuildingsHelper.GetBuildingModulesDataHoldersFromConstructedBuildings<HeroStartingCardsUnlockBuildingModuleDataHolder>()
                     .Where(buildingModuleDataHolder => buildingModuleDataHolder?.TargetHeroDataHolder?.Hero != null && buildingModuleDataHolder.TargetHeroDataHolder.Hero.Id.Equals(campaignData.Hero.Id))
                     .SelectMany(buildingModuleDataHolder => buildingModuleDataHolder.AdditionalStartingCardsDataHolders)
                     .Where(abilityCardDataHolder => abilityCardDataHolder != null))
        {
            // Each extra fixed card is both unlocked and equipped.
            unlockedOrEquippedAbilitiesIds.Add(additionalStartingCard.Ability.Id);
            campaignData.Hero.EquippedAbilities.Add(additionalStartingCard.Ability.Id);
        }

        campaignData.Hero.UnlockedAbilities = unlockedOrEquippedAbilitiesIds;

        // The random pool is split by mana type: Red goes to the red list and any other mana type
        // to the blue list.
        var potentialAbilityRed = new System.Collections.Generic.List<string>();

        var potentialAbilityBlue = new System.Collections.Generic.List<string>();

        foreach (var additionalStartingRandomCard in BuildingsHelper.GetBuildingModulesDataHoldersFromConstructedBuildings<RandomAbilitiesUnlockBuildingModuleDataHolder>()
                     .Where(buildingModuleDataHolder => buildingModuleDataHolder?.TargetHeroDataHolder?.Hero != null && buildingModuleDataHolder.TargetHeroDataHolder.Hero.Id.Equals(campaignData.Hero.Id))
                     .SelectMany(buildingModuleDataHolder => buildingModuleDataHolder.Abilities)
                     .Where(abilityCardDataHolder => abilityCardDataHolder != null))
        {
            if (additionalStartingRandomCard.Ability.AbilityManaType == CoreGame.Data.Ability.AbilityManaType.Red)
            {
                potentialAbilityRed.Add(additionalStartingRandomCard.Ability.Id);
            }
            else
            {
                potentialAbilityBlue.Add(additionalStartingRandomCard.Ability.Id);
            }
        }

        var additionalStartingCards = new System.Collections.Generic.List<string>();

        // The counts drawn from each colour come from MainGameSettings, and the drawn cards are
        // unlocked and equipped on top of the fixed cards above.
        additionalStartingCards.AddRange(potentialAbilityRed.GetRandomElements(GameSettings.MainGameSettings.StartingRandomRedAbilities, false));

        additionalStartingCards.AddRange(potentialAbilityBlue.GetRandomElements(GameSettings.MainGameSettings.StartingRandomBlueAbilities, false));

        campaignData.Hero.UnlockedAbilities.AddRange(additionalStartingCards);

        campaignData.Hero.EquippedAbilities.AddRange(additionalStartingCards);
    }

    private void OnDisable()
    {
        // Also runs when the scene is unloaded, so the counter and run data set in StartNewRun are
        // written to file.
        PlayerProfileData.Instance.SaveToFile();
    }

    private void OnDestroy()
    {
        // The monitor was created with new, so its cleanup is called here by hand.
        _buildignConstructedMainBaseEffectsMonitor.OnDestroy();
    }
}
