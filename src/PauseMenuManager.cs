/*
 * Runs the pause menu. While the menu is shown, it registers a UI input context in which Cancel
 * acts like the close button. The settings button hands control to the options menu, and the pause
 * menu reopens once the options menu reports it has closed. Going to the main menu or quitting
 * first saves the profile on the generated map scene. In the battle scene with an end-battle state
 * set, it asks for confirmation and acts only on Yes. In other scenes it acts at once.
 */
using System.Collections.Generic;
using Extensions;
using Rewired;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class PauseMenuManager : MonoBehaviour
{
    [SerializeField] private GameObject _mainContainer;
    [SerializeField] private Button _closePanelBtn;
    [SerializeField] private Button _goToMainMenuBtn;
    [SerializeField] private Button _quitGameBtn;
    [SerializeField] private Button _settingsBtn;
    [SerializeField] private OptionsMenuManager _optionsMenuManager;
    [SerializeField] private List<Button> _allButtons;
    
    private UiInputContext _inputContext;
    private Rewired.Player _player;
    private EndBattleState _endBattleState;

    public bool IsActive => _mainContainer.activeInHierarchy;

    private void Awake()
    {
        // The player is looked up only when Rewired has players. Otherwise _player stays null and
        // TryHidePauseMenu never reacts to buttons.
        if (ReInput.players != null)
        {
            _player = ReInput.players.GetPlayer(0);
        }
        
            _mainContainer.SetActive(false);
        _closePanelBtn.onClick.AddListener(ClosePanelButtonOnClicked);
        _settingsBtn.onClick.AddListener(SettingsButtonOnClicked);
        _goToMainMenuBtn.onClick.AddListener(GoToMainMenuButtonOnClicked);
        _quitGameBtn.onClick.AddListener(QuitGameButtonOnClicked);
        _quitGameBtn.gameObject.SetActive(true);
        
    }

    private void ClosePanelButtonOnClicked()
    {
        HidePauseMenu();
    }

    private void SettingsButtonOnClicked()
    {
        _optionsMenuManager.ShowPanel();
        // Subscribed after ShowPanel. OptionMenuManagerOnHidden removes this subscription itself
        // when the options menu reports that it closed.
        _optionsMenuManager.OnOptionsMenuShownOrHidden += OptionMenuManagerOnHidden;
        HidePauseMenu();
    }

    private void GoToMainMenuButtonOnClicked()
    {
        if (SingletonMonoBehaviour<SceneLoader>.Instance.IsTargetSceneCurrentScene("GeneratedMap"))
        {
            PlayerProfileData.Instance.SaveToFile();
        }
        else if (SingletonMonoBehaviour<SceneLoader>.Instance.IsTargetSceneCurrentScene("BattleScene") && _endBattleState != null)
        {
            // Which description is shown depends on whether the reward popup has already appeared.
            var tooltipDescription = _endBattleState.HasRewardPopupShown ? GameSettings.UiSettings.RewardsQuitConfirmationDescription.Translate() : GameSettings.UiSettings.BattleQuitConfirmationDescription.Translate();
            PopupManager.ShowGenericPopup(GameSettings.UiSettings.ConfirmationRequestHeader.Translate(), tooltipDescription, GenericPopupOnExitToMenuConfirmed, PopupGenericButtonType.Yes, PopupGenericButtonType.No);
            // Returning here leaves the scene load to GenericPopupOnExitToMenuConfirmed.
            return;
        }
        
        // Reached after saving on the generated map, or directly in any other scene, including a
        // battle with no end-battle state.
        SingletonMonoBehaviour<SceneLoader>.Instance.LoadScene("MainMenu", false, true, true, null, AudioDatabase.ReturnCustomAudioDatabaseElement("0_MainTheme"));
        
    }

    private void QuitGameButtonOnClicked()
    {
        if (SingletonMonoBehaviour<SceneLoader>.Instance.IsTargetSceneCurrentScene("GeneratedMap"))
        {
            PlayerProfileData.Instance.SaveToFile();
        }
        else if (SingletonMonoBehaviour<SceneLoader>.Instance.IsTargetSceneCurrentScene("BattleScene") && _endBattleState != null)
        {
            var tooltipDescription = _endBattleState.HasRewardPopupShown ? GameSettings.UiSettings.RewardsQuitConfirmationDescription.Translate() : GameSettings.UiSettings.BattleQuitConfirmationDescription.Translate();
            PopupManager.ShowGenericPopup(GameSettings.UiSettings.ConfirmationRequestHeader.Translate(), tooltipDescription, GenericPopupOnQuitGameConfirmed, PopupGenericButtonType.Yes, PopupGenericButtonType.No);
            return;
        }
        // As with the main menu button, this runs after a map save or immediately outside a
        // confirmed battle case.
        Application.Quit();
    }

    private void GenericPopupOnExitToMenuConfirmed(int optionIndex)
    {
        // Index 0 is treated as the confirming choice. Any other index leaves everything as it is.
        if (optionIndex == 0)
        {
            SingletonMonoBehaviour<SceneLoader>.Instance.LoadScene("MainMenu", false, true, true, null, AudioDatabase.ReturnCustomAudioDatabaseElement("0_MainTheme"));
        }
    }
    
    private void GenericPopupOnQuitGameConfirmed(int optionIndex)
    {
        if (optionIndex == 0)
        {
            Application.Quit();
        }
    }
    
    public void TryHidePauseMenu()
    {
        // Closes only when the menu is visible, no popup is open, the options menu is inactive,
        // and Escape, PadB or Options went down this frame.
        if (_mainContainer.activeInHierarchy && !PopupManager.HasOpenWindow && !_optionsMenuManager.IsActive)
        {
            if (_player != null && (_player.GetButtonDown("Escape") || _player.GetButtonDown("PadB") || _player.GetButtonDown("Options")))
            {
                HidePauseMenu();
            }
        }
    }
    
    public void OnUpdate()
    {
    }

    public void ShowPauseMenu()
    {
        _mainContainer.SetActive(true);
        RegisterInput();

    }

    public void HidePauseMenu()
    {
        _mainContainer.SetActive(false);
        UnregisterInput();
    }
    
    private void OptionMenuManagerOnHidden(bool state)
    {
        // Only the hidden state (false) reopens the pause menu. A shown notification is ignored
        // and the handler stays subscribed.
        if (!state)
        {
            _optionsMenuManager.OnOptionsMenuShownOrHidden -= OptionMenuManagerOnHidden;
            ShowPauseMenu();
        }
    }

    private void RegisterInput()
    {
        // The context is built once, on the first show, and reused afterwards. It selects the
        // first entry of _allButtons, so that list needs at least one button.
        if (_inputContext == null)
        {
            _inputContext = new UiInputContext(
                hideCursor: true,
                firstToSelect: _allButtons[0].gameObject,
                priority: 7);
            
            // Cancel invokes the close button's click handlers, which hide the menu.
            _inputContext.RegisterInputAction(InputActions.Cancel, _closePanelBtn.onClick.Invoke);
        }

        UiInputListener.RegisterContext(_inputContext);
    }

    private void UnregisterInput()
    {
        // Unregisters the same context instance that RegisterInput created.
        UiInputListener.UnregisterContext(_inputContext);
    }
}
