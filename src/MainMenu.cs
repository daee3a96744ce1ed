/*
 * Runs the main menu. It wires the buttons, loads the default player profile to decide whether
 * Continue is shown, warns about likely integrated graphics, caps the frame rate and registers a
 * low-priority UI input context. New Run asks for confirmation before abandoning a running
 * campaign. Starting a run resets campaign data and saves the profile, then either launches the
 * next tutorial battle directly or, once tutorials are done, loads MainBase. Exceptions from
 * starting or continuing are logged and shown in a popup that uses the same callback as profile
 * removal.
 */
using System;
using Extensions;
using I2.Loc;
using Rewired.Integration.UnityUI;
using Tools;
using UnityEngine;
using UnityEngine.UI;

public class MainMenu : MonoBehaviour
{
    public Button ContinueButton;
    public Button NewRunBt;
    public Button OptionsBt;
    public Button RemoveProfileButton;
    public Button ExitBtn;

    public GameObject IntegratedGPUWarning;

    [SerializeField] private GameObject[] _buttonsToSelectAtStart;
    [SerializeField] private RewiredEventSystem _rewiredEventSystem;
    [SerializeField] private OptionsMenuManager _optionsMenuManager;

    /// <summary>
    /// These are translation keys, translated each time a popup is shown.
    /// </summary>
    [SerializeField, TermsPopup]
    private string _removeProfileRunConfirmationPopupTitleKey = "UI/UI_RemoveProfileConfirmationPopupTitle";
    [SerializeField, TermsPopup]
    private string _removeProfileConfirmationPopupDescriptionKey = "UI/UI_RemoveProfileConfirmationPopupDescription";

    [Space]
    [SerializeField, TermsPopup]
    private string _abandonRunConfirmationPopupTitleKey = "UI/UI_AbandonRunConfirmationPopupTitle";
    [SerializeField, TermsPopup]
    private string _abandonRunConfirmationPopupDescriptionKey = "UI/UI_AbandonRunConfirmationPopupDescription";

    /// <summary>
    /// Loaded in Start and reloaded after save files are deleted.
    /// </summary>
    private PlayerProfileData _playerProfileData;
    /// <summary>
    /// Created once and reused on every registration.
    /// </summary>
    private UiInputContext _inputContext;

    private void Start()
    {
        ContinueButton.onClick.AddListener(ContinueButtonOnClicked);
        NewRunBt.onClick.AddListener(OnNewRunClick);
        OptionsBt.onClick.AddListener(OnOptionBtnClick);
        RemoveProfileButton.onClick.AddListener(RemoveProfileButtonOnClicked);
        ExitBtn.onClick.AddListener(OnExitClick);

        // Must run before RegisterInput, which checks whether ContinueButton is active to pick the
        // first selected button.
        LoadPlayerProfile();
        CheckIntegratedGraphicCard();

        //To fix the input freeze bug
        QualitySettings.vSyncCount = 0;
        // vSync is turned off and the frame rate capped at 60.
        Application.targetFrameRate = 60;

        RegisterInput();
    }

    private void LoadPlayerProfile()
    {
        _playerProfileData = SaveGamesHelper.LoadDefaultPlayerProfileData();
        // A running campaign can be continued only after the tutorial is finished.
        ContinueButton.gameObject.SetActive(_playerProfileData.HasCampaignRunning && PlayerProfileHelper.TutorialsData.IsTutorialFinished);
    }

    private void OnOptionBtnClick()
    {
        if (_optionsMenuManager != null)
        {
            _optionsMenuManager.ShowPanel();
        }
    }

    private void RemoveProfileButtonOnClicked()
    {
        PopupManager.ShowGenericPopup(
            _removeProfileRunConfirmationPopupTitleKey.Translate(),
            _removeProfileConfirmationPopupDescriptionKey.Translate(),
            GenericPopupCallbackRemoveProfile,
            PopupGenericButtonType.Yes,
            PopupGenericButtonType.No);
    }

    private void OnNewRunClick()
    {
        // Same condition as Continue's visibility; with no continuable campaign, a run starts
        // without a prompt.
        if (_playerProfileData.HasCampaignRunning && PlayerProfileHelper.TutorialsData.IsTutorialFinished)
        {
            PopupManager.ShowGenericPopup(
                _abandonRunConfirmationPopupTitleKey.Translate(),
                _abandonRunConfirmationPopupDescriptionKey.Translate(),
                GenericPopupCallabckAbandonCampaign,
                PopupGenericButtonType.Yes,
                PopupGenericButtonType.No);
        }
        else
        {
            try
            {
                StartNewCampaign();
            }
            catch (Exception exception)
            {
                ReportSaveGameRelatedError(exception);
            }
        }
    }

    private void GenericPopupCallbackRemoveProfile(int selectedOptionIndex)
    {
        // Only option 0 acts; the popups here pass Yes as their first button.
        if (selectedOptionIndex == 0)
        {
            SaveGamesHelper.DeleteSaveFiles();
            // Reloading the profile hides Continue once the saves are gone.
            LoadPlayerProfile();
        }
    }

    private void GenericPopupCallabckAbandonCampaign(int selectedOptionIndex)
    {
        if (selectedOptionIndex == 0)
        {
            try
            {
                StartNewCampaign();
            }
            catch (Exception exception)
            {
                ReportSaveGameRelatedError(exception);
            }
        }
    }

    private void StartNewCampaign()
    {
        CampaignHelper.ResetCampaingData();
        // The profile is saved right after the reset, before the new campaign is set up.
        PlayerProfileData.Instance.SaveToFile();

        CampaignData campaignData = CampaignHelper.CampaignData;
        if (!PlayerProfileHelper.TutorialsData.IsTutorialFinished)
        {
            CampaignMapNodeData tutorialNode = new CampaignMapNodeData();
            tutorialNode.NodeType = CampaignMapNodeType.TutorialFight;
            tutorialNode.NodeSinType = SinType.Unspecified;
            // The tutorial battle count serves as the node's floor number and as the index into
            // the tutorial hero list below.
            tutorialNode.FloorNumber = PlayerProfileHelper.TutorialsData.TutorialBattlesFought;

            // That index must be within ConsecutiveTutorialHeroesDataHolders; an entry with a null
            // Hero falls back to the default hero.
            var heroData = GameSettings.TutorialsSettings.ConsecutiveTutorialHeroesDataHolders[PlayerProfileHelper.TutorialsData.TutorialBattlesFought].Hero ?? GameSettings.MainGameSettings.DefaultHeroDataHolder.Hero;
            campaignData.SetHero(heroData);

            // Marked as started before the encounter is launched.
            GameData.Current.CampaignStarted = true;
            CampaignHelper.LaunchEncounter(tutorialNode);
        }
        else
        {
            // Once tutorials are finished, a new run goes to MainBase rather than straight to the
            // map.
            SingletonMonoBehaviour<SceneLoader>.Instance.LoadScene("MainBase");
        }
    }

    private void OnExitClick()
    {
        Application.Quit();
    }

    private void ContinueButtonOnClicked()
    {
        try
        {
            SingletonMonoBehaviour<SceneLoader>.Instance.LoadScene("GeneratedMap");
        }
        catch (Exception exception)
        {
            ReportSaveGameRelatedError(exception);
        }
    }

    public void CheckIntegratedGraphicCard()
    {
        // Any of these substrings in the reported device name shows the warning; nothing here
        // hides it again.
        if (SystemInfo.graphicsDeviceName.Contains("Intel") ||
        SystemInfo.graphicsDeviceName.Contains("Integrated") ||
        SystemInfo.graphicsDeviceName.Contains("0D") ||
        SystemInfo.graphicsDeviceName.Contains("HD Graphics") ||
        SystemInfo.graphicsDeviceName.Contains("2100") ||
        SystemInfo.graphicsDeviceName.Contains("X4500HD") ||
        SystemInfo.graphicsDeviceName.Contains("Vega") ||
        SystemInfo.graphicsDeviceName.Contains("8300") ||
        SystemInfo.graphicsDeviceName.Contains("8200") ||
        SystemInfo.graphicsDeviceName.Contains("9400") ||
        SystemInfo.graphicsDeviceName.Contains("9300") ||
        SystemInfo.graphicsDeviceName.Contains("7100") ||
        SystemInfo.graphicsDeviceName.Contains("7150") ||
        SystemInfo.graphicsDeviceName.Contains("6100") ||
        SystemInfo.graphicsDeviceName.Contains("6150") ||
        SystemInfo.graphicsDeviceName.Contains("3300") ||
        SystemInfo.graphicsDeviceName.Contains("4200") ||
        SystemInfo.graphicsDeviceName.Contains("3200") ||
        SystemInfo.graphicsDeviceName.Contains("3100") ||
        SystemInfo.graphicsDeviceName.Contains("3000") ||
        SystemInfo.graphicsDeviceName.Contains("Mobility Radeon") ||
        SystemInfo.graphicsDeviceName.Contains("Basic Renderer"))
        {
            IntegratedGPUWarning.SetActive(true);
        }
    }

    private void ReportSaveGameRelatedError(Exception exception)
    {
        // The full exception is logged whether or not a popup follows.
        Debug.LogWarning($"Something went wrong, probably related to the save file. Exception: {exception}");
        string title = GameSettings.UiSettings.SaveRelatedErrorHeader.TranslateNonEmpty();
        string description = GameSettings.UiSettings.SaveRelatedErrorContent.TranslateNonEmpty();

        // When the translated description is null or empty, only the log entry remains.
        if (!string.IsNullOrEmpty(description))
        {
            // No buttons are passed, and the callback is the one that deletes save files on option
            // 0.
            PopupManager.ShowGenericPopup(
                title,
                description,
                GenericPopupCallbackRemoveProfile,
                new PopupGenericButtonType[] { });
        }
    }

    private void RegisterInput()
    {
        if (_inputContext == null)
        {
            // Focus starts on Continue when it is visible, otherwise on New Run.
            GameObject firstSelectedObject = ContinueButton.gameObject.activeSelf ? ContinueButton.gameObject : NewRunBt.gameObject;
            _inputContext = new UiInputContext(hideCursor: true, firstToSelect: firstSelectedObject, priority: 9); // everything else trumps this, which is a low priority anyway
        }
        // Registered on every call, reusing the same context object.
        UiInputListener.RegisterContext(_inputContext);
    }

    private void UnregisterInput()
    {
        UiInputListener.UnregisterContext(_inputContext);
    }
}
