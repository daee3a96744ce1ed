/*
 * Runs the camp map-node screen, where the player picks rest, dismantle or ascend, or skips. Show
 * opens the panel, locks the floor camera, resets the choice row and registers input; Hide undoes
 * each of these. Rest and ascend ask for confirmation in a Yes/No popup, and cancelling brings the
 * choice row back. Dismantle swaps the choice row for a sub-screen, whose back button restores the
 * row. Rest, dismantle and skip each call Hide before CircleMapManager.HandleNodeExit, passing
 * true after rest or dismantle and false on skip; a confirmed ascend leaves through CampaignHelper
 * instead.
 */
using System;
using System.Linq;
using CoreGame.Characters;
using EventCallbacks;
using Extensions;
using I2.Loc;
using Tools;
using Tools.uGUI;
using UnityEngine;
using UnityEngine.UI;

public class CampMapNodeUiManager : MonoBehaviour
{
    /// <summary>
    /// Localization term keys are translated only when a popup opens; the rest content term gets
    /// one replacement value, the healing amount as a string.
    /// </summary>
    [SerializeField, TermsPopup] private string _restPopupHeaderKey = "UI/UI_newRunConfirm_Content";
    [SerializeField, TermsPopup] private string _restPopupContentKey = "UI/UI_Rest_HP_Regain";
    [SerializeField, TermsPopup] private string _ascendPopupHeaderKey = "UI/UI_Ascension_EarlyRetreat_ConfirmationPopup_Header";
    [SerializeField, TermsPopup] private string _ascendPopupContentKey = "UI/UI_Ascension_EarlyRetreat_ConfirmationPopup_Content";

    [SerializeField] private GameObject _mainContainer;
    [SerializeField] private GameObject _subpanelChoiceContainer;
    [SerializeField] private ChoiceButtonWithSelectionIndicatorBehaviour _restOption;
    [SerializeField] private ChoiceButtonWithSelectionIndicatorBehaviour _dismantleOption;
    [SerializeField] private ChoiceButtonWithSelectionIndicatorBehaviour _ascendOption;
    [SerializeField] private CampMapNodeDismantleCardScreenManager _dismantleCardScreenManager;
    [SerializeField] private Button _skipButton;

    /// <summary>
    /// Raised with the healed amount after the hero's HP has changed and the screen is hidden, but
    /// before the node exit is handled.
    /// </summary>
    public event Action<int> ClosedAfterRest;

    private UiInputContext _inputContext;
    private ChoiceButtonWithSelectionIndicatorBehaviour[] _optionsButtons;

    public bool IsActive => _mainContainer.activeInHierarchy;
    /// <summary>
    /// Built lazily in rest, dismantle, ascend order. That order sets the horizontal navigation
    /// sequence and makes index 0 the rest option, whose button object is handed to the input
    /// context.
    /// </summary>
    private ChoiceButtonWithSelectionIndicatorBehaviour[] OptionsButtons => _optionsButtons ??= new[]
    {
        _restOption,
        _dismantleOption,
        _ascendOption
    };

    /// <summary>
    /// Starts hidden and wires every option and sub-screen handler once, so Show and Hide can
    /// toggle the screen repeatedly without re-subscribing.
    /// </summary>
    private void Awake()
    {
        _mainContainer.SetActive(false);

        _restOption.OnSelected += RestChoiceOnSelected;
        _dismantleOption.OnSelected += DismantleChoiceOnSelected;
        _ascendOption.OnSelected += AscendChoiceOnSelected;

        _restOption.OnSubmited += RestChoiceOnSubmited;
        _dismantleOption.OnSubmited += DismantleChoiceOnSubmited;
        _ascendOption.OnSubmited += AscendChoiceOnSubmited;

        _dismantleCardScreenManager.OnSubmitted += SubPanelOnSubmitted;
        _dismantleCardScreenManager.OnBackButtonClicked += SubPanelOnBackButtonClicked;

        _skipButton.onClick.AddListener(SkipButtonOnClicked);
    }

    public void Show()
    {
        _mainContainer.SetActive(true);

        // The dismantle sub-screen is hidden on every Show so a reopened screen always starts on
        // the choice row.
        _dismantleCardScreenManager.Hide();

        var cameraController = SimpleFloorCameraController.Instance;
        cameraController.AllowedCameraMovement = false;

        ActivateSubpanelChoiceContainer();

        RegisterInput();
    }

    /// <summary>
    /// Does not hide the dismantle sub-screen; the next Show does that.
    /// </summary>
    public void Hide()
    {
        _mainContainer.SetActive(false);

        var cameraController = SimpleFloorCameraController.Instance;
        cameraController.AllowedCameraMovement = true;

        UnregisterInput();
    }

    private void RestChoiceOnSubmited(ChoiceButtonWithSelectionIndicatorBehaviour _)
    {
        // The amount is only displayed here; the heal itself is applied after confirmation in
        // RestPopupOnOptionSelected.
        var healingAmount = CharacterStatHelper.GetRestHealingAmount();
        PopupManager.ShowGenericPopup(_restPopupHeaderKey.Translate(),
            _restPopupContentKey.TranslateAndReplace(new[]
            {
                healingAmount.ToString()
            }),
            RestPopupOnOptionSelected,
            PopupGenericButtonType.Yes,
            PopupGenericButtonType.No);
    }

    private void DismantleChoiceOnSubmited(ChoiceButtonWithSelectionIndicatorBehaviour _)
    {
        // Only the choice row is hidden, not the main container, so the dismantle screen appears
        // inside the still-open camp screen.
        _subpanelChoiceContainer.SetActive(false);
        _dismantleCardScreenManager.Show();
    }

    private void AscendChoiceOnSubmited(ChoiceButtonWithSelectionIndicatorBehaviour _)
    {
        // The collected meta-resource text becomes the single replacement value in the ascend
        // confirmation content.
        var reward = ResourcesHelper.CampaignData.MetaResourcesCollected.GetTextWithIcons();

        PopupManager.ShowGenericPopup(_ascendPopupHeaderKey.Translate(),
            _ascendPopupContentKey.TranslateAndReplace(new[]
            {
                reward
            }),
            AscendPopupOnOptionSelected,
            PopupGenericButtonType.Yes,
            PopupGenericButtonType.No);
    }

    /// <summary>
    /// Selection is exclusive: each of the three handlers turns exactly one indicator on and the
    /// other two off.
    /// </summary>
    private void RestChoiceOnSelected(ChoiceButtonWithSelectionIndicatorBehaviour _)
    {
        _restOption.SetSelectedState(true);
        _dismantleOption.SetSelectedState(false);
        _ascendOption.SetSelectedState(false);
    }

    private void DismantleChoiceOnSelected(ChoiceButtonWithSelectionIndicatorBehaviour _)
    {
        _restOption.SetSelectedState(false);
        _dismantleOption.SetSelectedState(true);
        _ascendOption.SetSelectedState(false);
    }

    private void AscendChoiceOnSelected(ChoiceButtonWithSelectionIndicatorBehaviour _)
    {
        _restOption.SetSelectedState(false);
        _dismantleOption.SetSelectedState(false);
        _ascendOption.SetSelectedState(true);
    }

    /// <summary>
    /// A confirmed dismantle hides this screen and exits the node with true, the same exit value as
    /// a rest.
    /// </summary>
    private void SubPanelOnSubmitted()
    {
        Hide();

        var circleMapManager = CircleMapManager.Instance;
        circleMapManager.HandleNodeExit(true);
    }

    private void SubPanelOnBackButtonClicked()
    {
        _dismantleCardScreenManager.Hide();

        ActivateSubpanelChoiceContainer();
    }

    private void AscendPopupOnOptionSelected(int optionSelected)
    {
        // Index 0 is the first button passed, Yes; any other index resets the choice row and keeps
        // the screen open.
        if (optionSelected != 0)
        {
            ActivateSubpanelChoiceContainer();
            return;
        }

        Hide();

        // Ascending does not call HandleNodeExit; the campaign ends with ProperRetreat instead.
        CampaignHelper.AscendToMainBase(CampaignEndType.ProperRetreat);
    }

    private void RestPopupOnOptionSelected(int optionSelected)
    {
        if (optionSelected != 0)
        {
            ActivateSubpanelChoiceContainer();
            return;
        }

        // For example, if GetRestHealingAmount returns 12, the hero receives ApplyHpChange(12) and
        // ClosedAfterRest listeners receive 12.
        var healingAmount = CharacterStatHelper.GetRestHealingAmount();
        GameData.Current.CampaignData.Hero.ApplyHpChange(healingAmount);

        Hide();

        ClosedAfterRest?.Invoke(healingAmount);

        var circleMapManager = CircleMapManager.Instance;
        circleMapManager.HandleNodeExit(true);
    }

    private void SkipButtonOnClicked()
    {
        Hide();

        var circleMapManager = CircleMapManager.Instance;
        // Skipping exits with false, which separates it from the rest and dismantle exits.
        circleMapManager.HandleNodeExit(false);
    }

    /// <summary>
    /// Also runs after a popup is cancelled and after back from dismantle, so the indicators are
    /// cleared and navigation is rebuilt each time the row reappears.
    /// </summary>
    private void ActivateSubpanelChoiceContainer()
    {
        _subpanelChoiceContainer.SetActive(true);

        _restOption.SetSelectedState(false);
        _dismantleOption.SetSelectedState(false);
        _ascendOption.SetSelectedState(false);

        ControlsNavigationHelper.SetupControlsHorizontalNavigation(OptionsButtons.Select(choiceButton => choiceButton.ChoiceButton));
    }

    private void RegisterInput()
    {
        // The context is created once and reused: each Show registers the same instance and each
        // Hide unregisters it.
        if (_inputContext == null)
        {
            _inputContext = new UiInputContext(true, OptionsButtons[0].ChoiceButton.gameObject);

            _inputContext.RegisterInputAction(InputActions.AnvilSkipChoice);
            _inputContext.RegisterInputAction(InputActions.PauseGamepad);
            _inputContext.RegisterInputAction(InputActions.UIOpenDeck);
        }

        UiInputListener.RegisterContext(_inputContext);
    }

    private void UnregisterInput()
    {
        UiInputListener.UnregisterContext(_inputContext);
    }
}
