/*
 * Runs an options screen where step buttons move through display resolutions, three screen modes,
 * three volume levels and localization languages, holding each pick as pending state. Awake caches
 * the resolution and language lists and wires every button to a handler. ShowPanel reloads the
 * pending values from the saved config and the live screen, opens the container, and registers a
 * UI input context. Volume steps are heard at once through AudioSettings, with music and effects
 * each multiplied by master. Resolution, screen mode and language take effect only in
 * OnApplyButtonClicked, which writes and saves the config and hides the panel. Back, or the Escape
 * action, restores the saved volumes and hides the panel, dropping pending edits.
 */
using System;
using System.Collections.Generic;
using I2.Loc;
using System.Linq;
using Tools;
using Tools.uGUI;
using UnityEngine;
using UnityEngine.UI;

public class OptionsMenuManager : MonoBehaviour
{
    [SerializeField]
    private GameObject _mainContainer;
    [SerializeField]
    private Button _previosResolutionButton;
    [SerializeField]
    private Button _nextResolutionButton;
    [SerializeField]
    private TMPro.TextMeshProUGUI _resolutionText;
    [SerializeField]
    private Button _previousScreenModeButton;
    [SerializeField]
    private Button _nextScreenModeButton;
    [SerializeField]
    private TMPro.TextMeshProUGUI _screenModeText;
    [SerializeField]
    private Button _quieterMasterVolButton;
    [SerializeField]
    private Button _louderMasterVolButton;
    [SerializeField]
    private TMPro.TextMeshProUGUI _MasterVolText;
    [SerializeField]
    private Button _quieterMusicVolButton;
    [SerializeField]
    private Button _louderMusicVolButton;
    [SerializeField]
    private TMPro.TextMeshProUGUI _MusicVolText;
    [SerializeField]
    private Button _quieterEffectsVolButton;
    [SerializeField]
    private Button _louderEffectsVolButton;
    [SerializeField]
    private TMPro.TextMeshProUGUI _EffectsVolText;
    [SerializeField]
    private Button _previousLangButton;
    [SerializeField]
    private Button _nextLangButton;
    [SerializeField]
    private TMPro.TextMeshProUGUI _currentLangText;
    
    [SerializeField]
    private Button _backBtn;
    [SerializeField]
    private Button _applyChangesBtn;
    [SerializeField]
    private Button _resetToDefault;
    [SerializeField]
    private GameObject _gamepadButtonsLayoutHolder;
    [SerializeField]
    private Button _gamepadButtonsLayout;

    [SerializeField]
    private bool _showLanguagePanel;

    /// <summary>
    /// Snapshot of Screen.resolutions taken once in Awake; _currentScreenResolutionIndex always
    /// indexes into this array.
    /// </summary>
    private Resolution[] _resolutionSettings;
    /// <summary>
    /// Fixed order of the three offered modes. GetCurrentScreenModeIndex maps the live mode onto
    /// these positions, and each label key is "UI/" plus the enum name, such as "UI/Windowed".
    /// </summary>
    private FullScreenMode[] _screenModes;
    [SerializeField]
    private GameObject _languagePanel;
    /// <summary>
    /// Languages the player can cycle through, in the order the localization manager returns them;
    /// _langIndex indexes into this list.
    /// </summary>
    private List<string> _languages;

    private int _currentScreenResolutionIndex;
    private int _currentScreenModeIndex;

    /// <summary>
    /// Pending volumes as fractions, where 1 is shown as 100. Each press changes them by 0.1, and
    /// they reach the config only on apply. The step buttons are disabled at 0 and 100; the value
    /// itself is not clamped here.
    /// </summary>
    private float MasterVol;
    private float MusicVol;
    private float EffectVol;

    private int _langIndex;

    public bool IsActive => _mainContainer.activeInHierarchy;

    private UiInputContext _uiInputContext;

    /// <summary>
    /// Entries chained for vertical navigation when the panel opens; the first active one gets the
    /// initial selection, and element 0 seeds the input context.
    /// </summary>
    [SerializeField] private Selectable[] _optionsEntries;

    /// <summary>
    /// Raised with true when the panel opens and false when it closes.
    /// </summary>
    public event Action<bool> OnOptionsMenuShownOrHidden;
    /// <summary>
    /// Raised after every pending change and once more after apply.
    /// </summary>
    public event Action OnOptionChoosen;

    public float MasterVolume => MasterVol;
    public float MusicVolume => MusicVol;
    public float EffectsVolume => EffectVol;

    private void Awake()
    {
        // Starts hidden; ShowPanel is the way in.
        _mainContainer.SetActive(false);
        _resolutionSettings = Screen.resolutions;
        _screenModes = new FullScreenMode[] { FullScreenMode.FullScreenWindow, FullScreenMode.ExclusiveFullScreen, FullScreenMode.Windowed};
        _languages = new List<string>();
        // Reads the live mode directly, because no stored mode index exists yet at this point.
        _screenModeText.text = LocalizationManager.GetTranslation(string.Format("UI/{0}", _screenModes[GetCurrentScreenModeIndex()]));
        // Must be filled before the GetCurrentLanguageIndex call at the end of Awake, which
        // searches this list.
        _languages = GetAvalibleLanguage();
        // Uses the monitor's Screen.currentResolution, while ShowPanel later relabels from the
        // window's Screen.width and height.
        _resolutionText.text = string.Format("{0}x{1}", Screen.currentResolution.width, Screen.currentResolution.height);
        _previosResolutionButton.onClick.AddListener(() => { OnResolutionChanged(-1); });
        _nextResolutionButton.onClick.AddListener(() => { OnResolutionChanged(1); });
        _previousScreenModeButton.onClick.AddListener(() => { OnScreenModeChanged(-1); });
        _nextScreenModeButton.onClick.AddListener(() => { OnScreenModeChanged(1); });
        // Each press moves a volume by 0.1, which is 10 on the displayed scale.
        _quieterMasterVolButton.onClick.AddListener(() => { OnMasterVolChanegd(-0.1f); });
        _louderMasterVolButton.onClick.AddListener(() => { OnMasterVolChanegd(0.1f); });
        _quieterMusicVolButton.onClick.AddListener(() => { OnMusicVolChanged(-0.1f); });
        _louderMusicVolButton.onClick.AddListener(() => { OnMusicVolChanged(0.1f); });
        _quieterEffectsVolButton.onClick.AddListener(() => { OnSFXVolChanged(-0.1f); });
        _louderEffectsVolButton.onClick.AddListener(() => { OnSFXVolChanged(0.1f); });
        _backBtn.onClick.AddListener(OnBackButtonClicked);
        _applyChangesBtn.onClick.AddListener(OnApplyButtonClicked);
        _resetToDefault.onClick.AddListener(OnResetToDefaultButtonClicked);
        _previousLangButton.onClick.AddListener(PreviousLanguage);
        _nextLangButton.onClick.AddListener(NextLanguage);
        // Only opens the layout holder; nothing in this class passes false.
        _gamepadButtonsLayout.onClick.AddListener(() => OnGamepadButtonsLayoutClicked(true));

        string localKey = "UI/" + LocalizationManager.CurrentLanguage;
        _currentLangText.text = LocalizationManager.GetTranslation(localKey);

        _langIndex = GetCurrentLanguageIndex();
    }
  

    private void OnGamepadButtonsLayoutClicked(bool state)
    {
        _gamepadButtonsLayoutHolder.SetActive(state);
    }

    private List<string> GetAvalibleLanguage()
    {
        List<string> listLang = LocalizationManager.GetAllLanguages().ToList();
        // Removes the entry named "Description" so it is never offered as a language.
        listLang.RemoveAll(x => x == "Description");
        return listLang;
    }

    public void ShowPanel()
    {
        // Pending volumes restart from the saved config each time the panel opens, so edits
        // dropped by Back do not carry over.
        MasterVol = GameConfig.ConfigData.Instance.MasterVolume;
        MusicVol = GameConfig.ConfigData.Instance.MusicVolume;
        EffectVol = GameConfig.ConfigData.Instance.SoundsVolume;
        _MasterVolText.text = Mathf.Round(GameConfig.ConfigData.Instance.MasterVolume * 100F).ToString();
        _MusicVolText.text = Mathf.Round(GameConfig.ConfigData.Instance.MusicVolume * 100F).ToString();
        _EffectsVolText.text = Mathf.Round(GameConfig.ConfigData.Instance.SoundsVolume * 100F).ToString();
        // Labels the window size, and GetCurrentScreenResIndex then looks for that size in the
        // list, falling back to index 0.
        _resolutionText.text = string.Format("{0}x{1}", Screen.width, Screen.height);
        _currentScreenResolutionIndex = GetCurrentScreenResIndex();
        _currentScreenModeIndex = GetCurrentScreenModeIndex();
        _screenModeText.text = LocalizationManager.GetTranslation(string.Format("UI/{0}", _screenModes[_currentScreenModeIndex]));
        _langIndex = GetCurrentLanguageIndex();
        // Uses the list entry rather than the current language, so an unlisted current language
        // shows the first entry.
        _currentLangText.text = LocalizationManager.GetTranslation("UI/" + _languages[_langIndex]);
        // Nothing is pending yet; each change handler re-enables apply.
        _applyChangesBtn.interactable = false;
        // Example: a saved 0.0 rounds to 0 and disables quieter, while 1.0 rounds to 100 and
        // disables louder.
        _quieterMasterVolButton.interactable = Mathf.Round(GameConfig.ConfigData.Instance.MasterVolume * 100F) > 0;
        _louderMasterVolButton.interactable = Mathf.Round(GameConfig.ConfigData.Instance.MasterVolume * 100F) < 100;

        _quieterMusicVolButton.interactable = Mathf.Round(GameConfig.ConfigData.Instance.MusicVolume * 100F) > 0;
        _louderMusicVolButton.interactable = Mathf.Round(GameConfig.ConfigData.Instance.MusicVolume * 100F) < 100;

        _quieterEffectsVolButton.interactable = Mathf.Round(GameConfig.ConfigData.Instance.SoundsVolume * 100F) > 0;
        _louderEffectsVolButton.interactable = Mathf.Round(GameConfig.ConfigData.Instance.SoundsVolume * 100F) < 100;

        _languagePanel.SetActive(_showLanguagePanel);

        _mainContainer.SetActive(true);
        
        OnOptionsMenuShownOrHidden?.Invoke(true);
        
        // Built after the container is activated, because the filter keeps only entries active in
        // the hierarchy, and none are while the container is hidden.
        Tools.uGUI.ControlsNavigationHelper.SetupControlsVerticalNavigation(_optionsEntries.Where((s) => s.gameObject.activeInHierarchy));
        RegisterInput();
    }

    public void HidePanel()
    {
        _mainContainer.SetActive(false);
        
        OnOptionsMenuShownOrHidden?.Invoke(false);

        AudioSettings.OnOptionsClosed?.Invoke();
        
        UnregisterInput();
    }

    private void NextLanguage()
    {
        // Looks the index up again by name, then wraps. Example: with three languages at index 2,
        // next gives 3, which wraps to 0.
        int newIndex = GetLanguageIndex(_languages[_langIndex]) + 1;
        if (newIndex < 0)
        {
            newIndex = _languages.Count - 1;
        }
        else if (newIndex > _languages.Count - 1)
        {
            newIndex = 0;
        }
        _langIndex = newIndex;
        string localKey = "UI/" + _languages[newIndex];
        _currentLangText.text = LocalizationManager.GetTranslation(localKey);
        // The language itself switches only on apply; here just the label changes.
        _applyChangesBtn.interactable = true;
        OnOptionChoosen?.Invoke();
    }

    private void PreviousLanguage()
    {
        // Example: at index 0, previous gives -1, which wraps to the last language.
        int newIndex = GetLanguageIndex(_languages[_langIndex]) - 1;
        if (newIndex < 0)
        {
            newIndex = _languages.Count - 1;
        }
        else if (newIndex > _languages.Count - 1)
        {
            newIndex = 0;
        }
        _langIndex = newIndex;
        string localKey = "UI/" + _languages[newIndex];
        _currentLangText.text = LocalizationManager.GetTranslation(localKey);
        _applyChangesBtn.interactable = true;
        OnOptionChoosen?.Invoke();
    }

    private void OnMasterVolChanegd(float volChanges)
    {
        // Example: 0.3 minus 0.1 is close to, but not exactly, 0.2 in float; rounding the value
        // times 100 shows 20, and the button checks use the same rounding.
        float vol = MasterVol + volChanges;
        MasterVol = vol;       
        _MasterVolText.text = Mathf.Round(vol * 100F).ToString();

        // Master is applied by scaling the other two channels. Example: music 0.8 with master 0.5
        // sends 0.4.
        AudioSettings.SetMusicVolume(MusicVolume * vol);
        AudioSettings.SetSFXVol(EffectsVolume * vol);

        _quieterMasterVolButton.interactable = Mathf.Round(vol * 100F) > 0;
        _louderMasterVolButton.interactable = Mathf.Round(vol * 100F) < 100;
        
        _applyChangesBtn.interactable = true;
        OnOptionChoosen?.Invoke();
    }

    private void OnMusicVolChanged(float volChanges)
    {
        float newVol = MusicVol + volChanges;
        MusicVol = newVol;

        // From here on newVol holds the displayed 0–100 number, while MusicVol keeps the fraction.
        newVol = Mathf.Round(newVol * 100F);
        _MusicVolText.text = newVol.ToString();

        // Scaled by the pending master, not the saved one, so an unapplied master change is also
        // heard.
        AudioSettings.SetMusicVolume(MusicVol * MasterVol);

        _quieterMusicVolButton.interactable = newVol > 0 ;
        _louderMusicVolButton.interactable = newVol < 100;
        
        _applyChangesBtn.interactable = true;
        OnOptionChoosen?.Invoke();
    }

    private void OnSFXVolChanged(float volChanges)
    {
        var newVol = EffectVol + volChanges;
        EffectVol = newVol;

        newVol = Mathf.Round(newVol * 100F);
        _EffectsVolText.text = newVol.ToString();

        AudioSettings.SetSFXVol(EffectVol * MasterVol);

        _quieterEffectsVolButton.interactable = newVol > 0;
        _louderEffectsVolButton.interactable = newVol < 100;
        
        _applyChangesBtn.interactable = true;
        OnOptionChoosen?.Invoke();
    }

    private void OnResolutionChanged(int index)
    {
        // Example: with five resolutions at index 4, +1 gives 5, which wraps to 0; at index 0, -1
        // wraps to 4.
        int newIndex = _currentScreenResolutionIndex + index;

        if (newIndex < 0)
        {
            newIndex = _resolutionSettings.Length - 1;
        }
        else if (newIndex > _resolutionSettings.Length - 1)
        {
            newIndex = 0;
        }
        _currentScreenResolutionIndex = newIndex;

        // Only the label changes; the screen is left as it is until apply.
        var r = _resolutionSettings[_currentScreenResolutionIndex];
        _resolutionText.text = string.Format("{0}x{1}", r.width, r.height);

        _applyChangesBtn.interactable = true;
        OnOptionChoosen?.Invoke();
    }

    private void OnScreenModeChanged(int index)
    {
        // Wraps over the three modes the same way: past the last goes to FullScreenWindow, and
        // before the first goes to Windowed.
        int newIndex = _currentScreenModeIndex + index;

        if (newIndex < 0)
        {
            newIndex = _screenModes.Length - 1;
        }
        else if (newIndex > _screenModes.Length - 1)
        {
            newIndex = 0;
        }
        _currentScreenModeIndex = newIndex;

        var r = _screenModes[_currentScreenModeIndex];
        _screenModeText.text = LocalizationManager.GetTranslation(string.Format("UI/{0}", r));

        _applyChangesBtn.interactable = true;
        OnOptionChoosen?.Invoke();
    }

    private void OnBackButtonClicked()
    {
        // Restores buttons, labels and pending volumes from the saved config, then sends the saved
        // mix to AudioSettings to undo any preview. Resolution, mode and language need no reset,
        // because ShowPanel reloads them.
        _quieterMasterVolButton.interactable = Mathf.Round(GameConfig.ConfigData.Instance.MasterVolume * 100F) > 0;
        _louderMasterVolButton.interactable = Mathf.Round(GameConfig.ConfigData.Instance.MasterVolume * 100F) < 100;
        _quieterMusicVolButton.interactable = Mathf.Round(GameConfig.ConfigData.Instance.MusicVolume * 100F) > 0;
        _louderMusicVolButton.interactable = Mathf.Round(GameConfig.ConfigData.Instance.MusicVolume * 100F) < 100;
        _quieterEffectsVolButton.interactable = Mathf.Round(GameConfig.ConfigData.Instance.SoundsVolume * 100F) > 0;
        _louderEffectsVolButton.interactable = Mathf.Round(GameConfig.ConfigData.Instance.SoundsVolume * 100F) < 100;

        _MasterVolText.text = Mathf.Round(GameConfig.ConfigData.Instance.MasterVolume * 100F).ToString();
        _MusicVolText.text = Mathf.Round(GameConfig.ConfigData.Instance.MusicVolume * 100F).ToString();
        _EffectsVolText.text = Mathf.Round(GameConfig.ConfigData.Instance.SoundsVolume * 100F).ToString();

        MasterVol = GameConfig.ConfigData.Instance.MasterVolume;
        MusicVol = GameConfig.ConfigData.Instance.MusicVolume;
        EffectVol = GameConfig.ConfigData.Instance.SoundsVolume;
        AudioSettings.SetMusicVolume(GameConfig.ConfigData.Instance.MusicVolume * GameConfig.ConfigData.Instance.MasterVolume);
        AudioSettings.SetSFXVol(GameConfig.ConfigData.Instance.SoundsVolume * GameConfig.ConfigData.Instance.MasterVolume);
        HidePanel();
    }

    private void OnApplyButtonClicked()
    {
        // The pending resolution and mode are applied together in one Screen.SetResolution call.
        var resolution = _resolutionSettings[_currentScreenResolutionIndex];
        var screenMode = _screenModes[_currentScreenModeIndex];
        ScreenSettings.SetResolution(resolution, screenMode);

        GameConfig.ConfigData.Instance.MasterVolume = MasterVol;
        GameConfig.ConfigData.Instance.MusicVolume = MusicVol;
        GameConfig.ConfigData.Instance.SoundsVolume = EffectVol;
        _applyChangesBtn.interactable = false;

        // Switched before relabelling, so the two labels below are fetched in the newly chosen
        // language.
        LocalizationManager.CurrentLanguage = _languages[_langIndex];
        GameConfig.ConfigData.Instance.CurrentLanguage = _languages[_langIndex].ToString();
        string localKey = "UI/" + _languages[_langIndex];
        _currentLangText.text = LocalizationManager.GetTranslation(localKey);
        _screenModeText.text = LocalizationManager.GetTranslation(string.Format("UI/{0}", _screenModes[_currentScreenModeIndex]));

        AudioSettings.SetMusicVolume(GameConfig.ConfigData.Instance.MusicVolume * GameConfig.ConfigData.Instance.MasterVolume);
        AudioSettings.SetSFXVol(GameConfig.ConfigData.Instance.SoundsVolume * GameConfig.ConfigData.Instance.MasterVolume);
        // Saved only after every config field above has been updated.
        GameConfig.ConfigData.Instance.SaveToFile();
        HidePanel();
        OnOptionChoosen?.Invoke();
    }

    private void OnResetToDefaultButtonClicked()
    {
        // Resets to the monitor's resolution and the first mode, FullScreenWindow. The index
        // changes only if a list entry has the same size; otherwise the old index stays, and apply
        // uses it.
        var resolution = Screen.currentResolution;
        _resolutionText.text = string.Format("{0}x{1}", resolution.width, resolution.height);
        _screenModeText.text = LocalizationManager.GetTranslation(string.Format("UI/{0}", _screenModes[0]));
        _currentScreenModeIndex = 0;
        SetCurrentScreenResIndex(resolution);
        // Defaults of 1 show as 100, which disables all three louder buttons.
        float masterVol = 1f;
        float musicVol = 1f;
        float sfxVol = 1f;
        
        MasterVol = masterVol;
        MusicVol = musicVol;
        EffectVol = sfxVol;
        AudioSettings.SetMusicVolume(musicVol * masterVol);
        AudioSettings.SetSFXVol(sfxVol * masterVol);

        _MasterVolText.text = Mathf.Round(masterVol * 100F).ToString();
        _MusicVolText.text = Mathf.Round(musicVol * 100F).ToString();
        _EffectsVolText.text = Mathf.Round(sfxVol * 100F).ToString();

        _quieterMasterVolButton.interactable = Mathf.Round(masterVol * 100F) > 0;
        _louderMasterVolButton.interactable = Mathf.Round(masterVol * 100F) < 100;
        _quieterMusicVolButton.interactable = Mathf.Round(musicVol * 100F) > 0;
        _louderMusicVolButton.interactable = Mathf.Round(musicVol * 100F) < 100;
        _quieterEffectsVolButton.interactable = Mathf.Round(sfxVol * 100F) > 0;
        _louderEffectsVolButton.interactable = Mathf.Round(sfxVol * 100F) < 100;
        
        
        // Defaults are pending like any other change: apply saves them, and Back reverts them.
        _applyChangesBtn.interactable = true;
        OnOptionChoosen?.Invoke();
    }

    /// <summary>
    /// Falls back to index 0 when the window's size is not in the list.
    /// </summary>
    private int GetCurrentScreenResIndex()
    {
        // Compares the window size, not refresh rate, so the first entry of a matching size wins.
        for (int i = 0; i < _resolutionSettings.Length; i++)
        {
            var resSetting = _resolutionSettings[i];
            if (resSetting.width == Screen.width && resSetting.height == Screen.height)
            {
                return i;
            }
        }
        return 0;
    }

    private void SetCurrentScreenResIndex(Resolution res)
    {
        // No break: when several entries share a size, the last match wins, and with no match the
        // index is left unchanged.
        for (int i = 0; i < _resolutionSettings.Length; i++)
        {
            if (_resolutionSettings[i].width == res.width && _resolutionSettings[i].height == res.height)
            {
                _currentScreenResolutionIndex = i;
            }
        }
    }

    private int GetCurrentScreenModeIndex()
    {
        // Maps the live mode onto its position in _screenModes; any other mode, such as
        // MaximizedWindow, is treated as index 0.
        var curMode = Screen.fullScreenMode;
        switch (curMode)
        {
            case (FullScreenMode.ExclusiveFullScreen):
                return 1;
            case (FullScreenMode.FullScreenWindow):
                return 0;
            case (FullScreenMode.Windowed):
                return 2;
            default:
                return 0;
        }
    }

    private int GetCurrentLanguageIndex()
    {
        // Falls back to 0 when the current language is not in the list.
        string currentLang = LocalizationManager.CurrentLanguage;
        for (int i = 0; i < _languages.Count; i++)
        {
            if (_languages[i] == currentLang)
                return i;
        }
        return 0;
    }

    /// <summary>
    /// A missing name also returns 0, the same as the first language.
    /// </summary>
    private int GetLanguageIndex(string lang)
    {
        for (int i = 0; i < _languages.Count; i++)
        {
            if (_languages[i] == lang)
            {
                return i;
            }
        }
        return 0;
    }

    private  void OnDestroy()
    {
        // Only reaches InputManager when an instance exists.
        if (InputManager.IsInstantiated)
        {
            InputManager.Instance.UnregisterAllKeyUpCallbacks(HidePanel, KeyCode.Escape);
        }
    }

    #region UI INPUT

        private void RegisterInput()
        {
            // The context is created once and reused on later opens; Escape goes to
            // OnBackButtonClicked, so it reverts pending volumes just like Back.
            if (_uiInputContext == null)
            {
                _uiInputContext = new UiInputContext(true, _optionsEntries[0].gameObject);
                _uiInputContext.RegisterAction(RewiredConsts.Action.Escape, OnBackButtonClicked);
            }
            // Recomputed on every open because the set of active entries can change, for example
            // with the language panel; this check uses activeSelf, not activeInHierarchy.
            _uiInputContext.FirstToSelect = _optionsEntries.Where(o => o.gameObject.activeSelf).First().gameObject;
            UiInputListener.RegisterContext(_uiInputContext);
        }

        private void UnregisterInput()
        {
            UiInputListener.UnregisterContext(_uiInputContext);
        }
    #endregion UI INPUT
}
