/*
 * Central registry of settings assets. One GameSettings asset, loaded lazily from Resources at
 * Settings/GameSettings, holds serialized references to the other settings ScriptableObjects, and
 * static properties hand them out so callers never hold a reference themselves. Each static getter
 * goes through Instance; if the asset cannot be loaded, Instance returns null and the getter
 * throws a NullReferenceException. MainBaseSettings is the one property that chooses between two
 * assets, depending on the version settings' prolog flag.
 */
using Achievements;
using UnityEngine;
using Assets.Scripts.Data.Settings;

[CreateAssetMenu(fileName = "Game settings", menuName = "Settings/Game", order = 1200)]
public class GameSettings : ScriptableObject
{
    /// <summary>
    /// Static cache filled on first successful load and shared by every static getter below.
    /// </summary>
    private static GameSettings _instance;

    private static GameSettings Instance
    {
        get
        {
            // Unity's overloaded == also reports a destroyed asset as null, so a destroyed cache
            // triggers a fresh Resources.Load instead of being used.
            if (_instance == null)
                _instance = Resources.Load<GameSettings>($"Settings/GameSettings");

            // Checked again after the load attempt; because nothing gets cached on failure, a
            // missing asset retries the load and logs this error on every access.
            if(_instance==null)
                Debug.LogError("No GameSettings found!");

            return _instance;
        }
    }

    #region Setting SOs

    /// <summary>
    /// Each field below is assigned in the inspector on the GameSettings asset; one left unassigned
    /// makes its static property return null.
    /// </summary>
    [SerializeField]
    private MainGameSettings _mainGameSettings;

    [SerializeField]
    private UiSettings _uiSettings;

    [SerializeField]
    private GeneralAudioSettings _generalAudioSettings;

    [SerializeField]
    private MainBaseSettings _mainBaseSettings;

    [SerializeField]
    private MainBaseSettings _mainBaseDemoSettings;

    [SerializeField]
    private TutorialsSettings _tutorialsSettings;

    [SerializeField]
    private CampaignMapGeneratorSettings _campaignMapGeneratorSettings;

    [SerializeField]
    private CampaignSettings _defaultCampaignSettings;

    [SerializeField]
    private IntroductionsSettings _introductionsSettings;

    [SerializeField]
    private SkillWebSettings _skillWebSettings;
    
    [SerializeField]
    private DeckChangeSettings _deckChangeSettings;

    [SerializeField]
    private AnvilOfSoulsSettings _anvilOfSoulsSettings;

    [SerializeField]
    private CombatSettings _combatSettings;

    [SerializeField]
    private CardDrawingSettings _cardDrawingSettings;

    [SerializeField]
    private RewardSettings _rewardSettings;

    [SerializeField]
    private AchievementsParameters _achievementsParameters;

    [SerializeField]
    private GameVersionSettings     _versionSettings;

    [SerializeField]
    private AddressableDatabase     _addressableDatabase;

    [SerializeField]
    private InputIcons              _inputIcons;
    #endregion

    #region Main settings parameters

    public static MainGameSettings MainGameSettings => Instance._mainGameSettings;

    public static UiSettings UiSettings => Instance._uiSettings;

    public static GeneralAudioSettings GeneralAudioSettings => Instance._generalAudioSettings;

    /// <summary>
    /// VersionSettings also goes through Instance, so this reads the version asset first: prolog
    /// builds get the demo main base asset, and all other builds get the full one.
    /// </summary>
    public static MainBaseSettings MainBaseSettings => !VersionSettings.IsProlog ?
        Instance._mainBaseSettings : Instance._mainBaseDemoSettings;

    public static TutorialsSettings TutorialsSettings => Instance._tutorialsSettings;

    public static CampaignMapGeneratorSettings CampaignMapGeneratorSettings => Instance._campaignMapGeneratorSettings;

    public static CampaignSettings DefaultCampaignSettings => Instance._defaultCampaignSettings;
    
    public static IntroductionsSettings IntroductionsSettings => Instance._introductionsSettings;

    public static SkillWebSettings SkillWebSettings => Instance._skillWebSettings;
    
    public static DeckChangeSettings DeckChangeSettings => Instance._deckChangeSettings;

    public static AnvilOfSoulsSettings AnvilOfSoulsSettings => Instance._anvilOfSoulsSettings;

    public static CombatSettings CombatSettings => Instance._combatSettings;

    public static CardDrawingSettings CardDrawingSettings => Instance._cardDrawingSettings;

    public static RewardSettings RewardSettings => Instance._rewardSettings;

    public static AchievementsParameters AchievementsParameters => Instance._achievementsParameters;
    
    public static GameVersionSettings VersionSettings => Instance._versionSettings;

    public static AddressableDatabase AddressableDatabase => Instance._addressableDatabase;

    #endregion
}
