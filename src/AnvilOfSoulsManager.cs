/*
 * Runs the anvil screen opened from a map node: Show snapshots the hero's active and available
 * damned ids, locks the camera and top buttons, and registers a gamepad input context. Picking
 * forge, upgrade or sell hides the choice row and opens that sub-manager. Its back button returns
 * to the choice row, and its submit closes the screen and exits the node with true. Skip closes
 * the screen, puts the snapshot back and exits with false, so edits to those lists are undone
 * unless a subpanel submits.
 */
using System.Collections.Generic;
using Extensions;
using Tools.uGUI;
using UnityEngine;
using UnityEngine.UI;

public class AnvilOfSoulsManager : MonoBehaviour
{
    [SerializeField] private GameObject _mainContainer;
    [SerializeField] private GameObject _subpanelChoiceContainer;
    [SerializeField] private ChoiceButtonWithSelectionIndicatorBehaviour _forgeChoice;
    [SerializeField] private ChoiceButtonWithSelectionIndicatorBehaviour _upgradeChoice;
    [SerializeField] private ChoiceButtonWithSelectionIndicatorBehaviour _sellChoice;
    [SerializeField] private ForgeDamnedManager _forgeDamnedManager;
    [SerializeField] private UpgradeDamnedManager _upgradeDamnedManager;
    [SerializeField] private SellDamnedManager _sellDamnedManager;
    [SerializeField] private Button _skipButton;
    [SerializeField] private GameObject _damnedScreenButton;
    [SerializeField] private CharacterScreensManager _characterScreensManager;
    [SerializeField] List<Button> _optionButtons = new List<Button>();
    
    /// <summary>
    /// Snapshots taken in SaveDamnedData on each Show; RestoreDamnedData copies them back.
    /// </summary>
    private List<string> _originalActiveDamned;
    private List<string> _originalAvailableDamned;

    /// <summary>
    /// Reset to null whenever the choice row is shown.
    /// </summary>
    private BaseAnvilOfSoulsDamnedManager _optionSelected;
    
    private Rewired.Player _player;
    private UiInputContext _inputContext;

    public bool IsActive => _mainContainer.activeInHierarchy;
    
    /// <summary>
    /// Hides the screen and subscribes once to all choice, submit, back and skip events; the first
    /// Rewired player is fetched only if ReInput.players is not null.
    /// </summary>
    private void Awake()
    {
        _mainContainer.SetActive(false);
        _forgeChoice.OnSelected += ForgeChoiceOnSelected;
        _upgradeChoice.OnSelected += UpgradeChoiceOnSelected;
        _sellChoice.OnSelected += SellChoiceOnSelected;
        _forgeDamnedManager.OnSubmitted += SubPanelOnSubmitted;
        _forgeDamnedManager.OnBackButtonClicked += SubPanelOnBackButtonClicked;
        _upgradeDamnedManager.OnSubmitted += SubPanelOnSubmitted;
        _upgradeDamnedManager.OnBackButtonClicked += SubPanelOnBackButtonClicked;
        _sellDamnedManager.OnSubmitted += SubPanelOnSubmitted;
        _sellDamnedManager.OnBackButtonClicked += SubPanelOnBackButtonClicked;
        _skipButton.onClick.AddListener(SkipButtonOnClicked);

        _player = Rewired.ReInput.players?.GetPlayer(0);
    }

    public void Show()
    {
        _mainContainer.SetActive(true);
        _forgeDamnedManager.Hide();
        _upgradeDamnedManager.Hide();
        _sellDamnedManager.Hide();
        // The snapshot is retaken on every Show, so a skip undoes only changes since the latest
        // opening.
        SaveDamnedData();
        _damnedScreenButton.SetActive(false);
        _characterScreensManager.DisableTopButtons();
        SingletonMonoBehaviour<SimpleFloorCameraController>.Instance.AllowedCameraMovement = false;
        ActivateSubpanelChoiceContainer();
        RegisterInput();
    }

    /// <summary>
    /// The context is built on first use and then reused: the first option button gets first focus,
    /// priority is 9, and the skip and gamepad pause actions are registered with null handlers.
    /// </summary>
    private void RegisterInput()
    {
        if (_inputContext == null)
        {
            _inputContext = new UiInputContext(firstToSelect: _optionButtons[0].gameObject, priority: 9);
            _inputContext.RegisterInputAction(InputActions.AnvilSkipChoice, null);
            _inputContext.RegisterInputAction(InputActions.PauseGamepad, null);
        }

        UiInputListener.RegisterContext(_inputContext);
    }
    
    private void UnregisterInput()
    {
        UiInputListener.UnregisterContext(_inputContext);
    }

    /// <summary>
    /// Clears all three selection indicators and the stored choice, and links the option buttons
    /// for left-right navigation that wraps from last to first.
    /// </summary>
    private void ActivateSubpanelChoiceContainer()
    {
        _subpanelChoiceContainer.SetActive(true);
        _forgeChoice.SetSelectedState(false);
        _upgradeChoice.SetSelectedState(false);
        _sellChoice.SetSelectedState(false);
        _optionSelected = null;
        _optionButtons.SetupControlsHorizontalNavigation(wrap: true);
    }

    /// <summary>
    /// Does not hide the subpanels; Show hides them when the screen opens again.
    /// </summary>
    public void Hide()
    {
        _mainContainer.SetActive(false);
        _damnedScreenButton.SetActive(true);
        _characterScreensManager.EnableTopButtons();
        SingletonMonoBehaviour<SimpleFloorCameraController>.Instance.AllowedCameraMovement = true;
        UnregisterInput();
    }

    private void ForgeChoiceOnSelected(ChoiceButtonWithSelectionIndicatorBehaviour forgeChoiceBehaviour)
    {
        _subpanelChoiceContainer.SetActive(false);
        _forgeDamnedManager.Show();
    }
    
    private void UpgradeChoiceOnSelected(ChoiceButtonWithSelectionIndicatorBehaviour upgradeChoiceBehaviour)
    {
        _subpanelChoiceContainer.SetActive(false);
        _upgradeDamnedManager.Show();
    }
    
    private void SellChoiceOnSelected(ChoiceButtonWithSelectionIndicatorBehaviour sellChoiceBehaviour)
    {
        _subpanelChoiceContainer.SetActive(false);
        _sellDamnedManager.Show();
    }

    /// <summary>
    /// Shared by all three subpanels, so any submission ends the visit with the same node exit.
    /// </summary>
    private void SubPanelOnSubmitted()
    {
        Hide();
        CircleMapManager.Instance.HandleNodeExit(true);
    }

    /// <summary>
    /// One handler serves every subpanel, so all three are hidden before the choice row returns.
    /// </summary>
    private void SubPanelOnBackButtonClicked()
    {
        _forgeDamnedManager.Hide();
        _upgradeDamnedManager.Hide();
        _sellDamnedManager.Hide();
        ActivateSubpanelChoiceContainer();
    }

    /// <summary>
    /// Restoring after Hide and before the node exit puts the hero's lists back to the Show
    /// snapshot before the map handles leaving.
    /// </summary>
    private void SkipButtonOnClicked()
    {
        Hide();
        RestoreDamnedData();
        CircleMapManager.Instance.HandleNodeExit(false);
    }

    private void SaveDamnedData()
    {
        _originalActiveDamned = GameData.Current.CampaignData.Hero.ActiveDamned.CloneShallow();
        _originalAvailableDamned = GameData.Current.CampaignData.Hero.AvailableDamned.CloneShallow();
    }

    private void RestoreDamnedData()
    {
        GameData.Current.CampaignData.Hero.ActiveDamned.Clear();
        GameData.Current.CampaignData.Hero.ActiveDamned.AddRange(_originalActiveDamned);
        GameData.Current.CampaignData.Hero.AvailableDamned.Clear();
        GameData.Current.CampaignData.Hero.AvailableDamned.AddRange(_originalAvailableDamned);
    }
}
