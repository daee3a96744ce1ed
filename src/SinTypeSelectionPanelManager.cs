/*
 * Runs sin selection when a new run is set up. A primary toggle group picks the main sin, and
 * SelectedSinTypes keeps the resulting order for use after the continue event. Initialize must
 * come first: it wires the buttons and the primary group's selection and hover events, then
 * preselects the sin last used in the player profile. Show refreshes toggle interactability from
 * unlock state and registers an input context that starts on the last-used sin's toggle, and Hide
 * reverses both. Hovering a toggle shows a tooltip built from boss, description and availability
 * text.
 */
using System;
using System.Collections.Generic;
using System.Text;
using CoreGame.Data.Characters;
using Extensions;
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;

public class SinTypeSelectionPanelManager : MonoBehaviour
{
    [SerializeField]
    private GameObject _mainContainer;
    [SerializeField]
    private Button _continueButton;
    [SerializeField]
    private Button _backButton;
    [SerializeField]
    private SinSelectionTogglesManager _primarySinSelectionManager;
    [SerializeField]
    private SinSelectionTogglesManager _additionalSinsSelectionManager;

    [HideInInspector]
    public List<SinType> SelectedSinTypes = new(5);

    /// <summary>
    /// These are localization terms, not display text. Each is translated only when a tooltip is
    /// built.
    /// </summary>
    [SerializeField, TermsPopup]
    [Space]
    private string _primarySinUnavailableInfoTranslationTag = "UI/NewRunSetup_PrimarySinUnavailable";
    [SerializeField, TermsPopup]
    private string _primarySinSelectedInfoTranslationTag = "UI/NewRunSetup_PrimarySinSelected";
    [SerializeField, TermsPopup]
    private string _primarySinUnselectedInfoTranslationTag = "UI/NewRunSetup_PrimarySinUnselected";
    [SerializeField, TermsPopup]
    private string _additionalSinUnavailableInfoTranslationTag = "UI/NewRunSetup_AdditionalSinUnavailable";
    [SerializeField, TermsPopup]
    private string _additionalSinSelectedInfoTranslationTag = "UI/NewRunSetup_AdditionalSinSelected";
    [SerializeField, TermsPopup]
    private string _additionalSinUnselectedInfoTranslationTag = "UI/NewRunSetup_AdditionalSinUnselected";

    private GameData _newRunGameData;
    private UiInputContext _inputContext;

    public event Action OnPanelContinued;
    public event Action OnPanelBackedOut;

    private void Awake()
    {
        // The container stays hidden until Show, although this object itself remains active.
        _mainContainer.SetActive(false);
    }

    public void Initialize(GameData newRunGameData)
    {
        _newRunGameData = newRunGameData;

        _primarySinSelectionManager.Initialize(false);
        // The additional group is hidden during setup.
        _additionalSinsSelectionManager.gameObject.SetActive(false);

        // Every call adds these listeners and subscriptions again, so calling Initialize twice
        // makes each click or event run its handler twice.
        _continueButton.onClick.AddListener(ContinueButtonOnClicked);
        _backButton.onClick.AddListener(BackButtonOnClicked);

        _primarySinSelectionManager.OnSinSelectedStateChanged += PrimarySinSelectionManagerOnSinSelectedStateChanged;
        _primarySinSelectionManager.OnSinSelectionTogglePointerEnter += PrimarySinSelectionManagerOnSinSelectionTogglePointerEnter;
        _primarySinSelectionManager.OnSinSelectionTogglePointerExit += PrimarySinSelectionManagerOnSinSelectionTogglePointerExit;

        // The subscriptions above are made first, so if this preselection raises
        // OnSinSelectedStateChanged, SelectedSinTypes is filled from the start.
        var lastUsedSinType = PlayerProfileHelper.PlayerMetaProgressionData.LastUsedSinType;
        _primarySinSelectionManager.SetSinToggleSelectionState(lastUsedSinType, true, true);
    }

    public void Show()
    {
        _mainContainer.SetActive(true);

        // This is refreshed on each Show, so sins unlocked since the last Show become
        // interactable.
        UpdateSinSelectionManagers();

        RegisterInput();
    }

    public void Hide()
    {
        _mainContainer.SetActive(false);

        UnregisterInput();
    }

    private void PrimarySinSelectionManagerOnSinSelectionTogglePointerEnter(SinSelectionToggle sinSelectionToggle,
        SinType sinType)
    {
        // The tooltip title is the boss tied to this sin. The body holds the sin's name, the boss
        // description and one status line.
        var bossEnemyData = CampaignHelper.GetBossEnemyBySinType(sinType);
        var bossName = bossEnemyData.Name.TranslateNonEmpty();
        var buildingToPurchaseName = Buildings.BuildingsHelper.GetBuildingNameRequiredForSinType(sinType);

        var toolTipContent = new StringBuilder();
        toolTipContent.AppendLine(LocalizationHelper.GetSinTypeNameLocalizationTag(sinType).TranslateNonEmpty());
        toolTipContent.AppendLine(bossEnemyData.CharacterDescription.TranslateNonEmpty());
        // Unavailability takes precedence over selection state. Its line puts the name of the
        // building required for this sin into the translated text.
        if (!sinSelectionToggle.IsAvailable)
        {
            toolTipContent.AppendLine(_primarySinUnavailableInfoTranslationTag
                .TranslateAndReplace(new[] { buildingToPurchaseName }));
        }
        else
        {
            if (sinSelectionToggle.IsSelected)
            {
                toolTipContent.AppendLine(_primarySinSelectedInfoTranslationTag.TranslateNonEmpty());
            }
            else if (!sinSelectionToggle.IsSelected)
            {
                toolTipContent.AppendLine(_primarySinUnselectedInfoTranslationTag.TranslateNonEmpty());
            }
        }

        // The tooltip is anchored to this panel's position, not to the hovered toggle.
        GlobalTooltip.ShowTooltip(bossName, toolTipContent.ToString(), transform.position);
    }

    private void PrimarySinSelectionManagerOnSinSelectionTogglePointerExit(SinSelectionToggle sinSelectionToggle,
        SinType sinType)
    {
        GlobalTooltip.HideTooltip();
    }

    private void AdditionalSinSelectionManagerOnSinSelectionTogglePointerEnter(SinSelectionToggle sinSelectionToggle,
        SinType sinType)
    {
        // This uses the same layout as the primary tooltip, but it is titled with the sin's name
        // and described by the sin itself, with a blank line before the status line.
        var nameTag = LocalizationHelper.GetSinTypeNameLocalizationTag(sinType).TranslateNonEmpty();

        var toolTipContent = new StringBuilder();
        toolTipContent.AppendLine(LocalizationHelper.GetSinTypeDescriptionLocalizationTag(sinType).TranslateNonEmpty());
        if (!sinSelectionToggle.IsAvailable)
        {
            toolTipContent.AppendLine();
            toolTipContent.AppendLine(_additionalSinUnavailableInfoTranslationTag.TranslateNonEmpty());
        }
        else
        {
            if (sinSelectionToggle.IsSelected)
            {
                toolTipContent.AppendLine();
                toolTipContent.AppendLine(_additionalSinSelectedInfoTranslationTag.TranslateNonEmpty());
            }
            else if (!sinSelectionToggle.IsSelected)
            {
                toolTipContent.AppendLine();
                toolTipContent.AppendLine(_additionalSinUnselectedInfoTranslationTag.TranslateNonEmpty());
            }
        }

        GlobalTooltip.ShowTooltip(nameTag, toolTipContent.ToString(), transform.position);
    }

    private void AdditionalSinSelectionManagerOnSinSelectionTogglePointerExit(SinSelectionToggle sinSelectionToggle,
        SinType sinType)
    {
        GlobalTooltip.HideTooltip();
    }

    private void ContinueButtonOnClicked()
    {
        // This only raises the event, and the subscriber decides what continuing does.
        OnPanelContinued?.Invoke();
    }

    private void BackButtonOnClicked()
    {
        OnPanelBackedOut?.Invoke();
    }

    private void PrimarySinSelectionManagerOnSinSelectedStateChanged(SinType sinType, bool newSelectionState)
    {
        // The order is rebuilt from scratch whatever newSelectionState is. Sins that come before
        // the chosen one in AllSpecifiedSinTypes are appended, the chosen one is inserted at the
        // front, and later sins are dropped. Example: with the sequence A, B, C, D, choosing C
        // gives C, A, B. A sin missing from the sequence leaves every listed sin in its original
        // order.
        SelectedSinTypes.Clear();

        foreach (var sinTypeInSequence in CampaignHelper.AllSpecifiedSinTypes)
        {
            if (sinTypeInSequence != sinType)
            {
                SelectedSinTypes.Add(sinTypeInSequence);
            }
            else
            {
                SelectedSinTypes.Insert(0, sinTypeInSequence);
                break;
            }
        }
    }

    private void AdditionalSinsSelectionManagerOnSinSelectedStateChanged(SinType sinType, bool newSelectionState)
    {
        if (newSelectionState)
        {
            SelectedSinTypes.AddExclusive(sinType);
        }
        else
        {
            // Remove drops one matching entry and does nothing if the sin is absent.
            SelectedSinTypes.Remove(sinType);
        }
    }

    private void UpdateSinSelectionManagers()
    {
        foreach (var sinType in CampaignHelper.AllSpecifiedSinTypes)
        {
            var sinIsUnlocked = PlayerProfileHelper.IsSinUnlocked(sinType);
            // Interactability follows the profile's unlock state for each listed sin.
            _primarySinSelectionManager.SetSinToggleInteractableState(sinType, sinIsUnlocked);
        }
    }

    private void RegisterInput()
    {
        // Create input context only when first used.
        if (_inputContext == null)
        {
            // The first selection is null here because FirstToSelect is set below on every
            // registration.
            _inputContext = new UiInputContext(firstToSelect: null);

            _inputContext.RegisterInputAction(InputActions.UIConfirmSinSelection);
            // Escape goes through the back button's onClick, so it behaves exactly like clicking
            // Back.
            _inputContext.RegisterAction(RewiredConsts.Action.Escape, _backButton.onClick.Invoke);
            _inputContext.RegisterInputAction(InputActions.PauseGamepad); // Blocked so pause menu is not opening.
        }

        // This is recomputed on each Show, so the starting selection matches the last-used sin in
        // the profile. The primary manager must have a toggle for that sin.
        var lastUsedSinType = PlayerProfileHelper.PlayerMetaProgressionData.LastUsedSinType;
        var lastUsedSinsSelectedButton = _primarySinSelectionManager
            .GetSinSelectionToggleFromSinType(lastUsedSinType).ToggleButton;
        _inputContext.FirstToSelect = lastUsedSinsSelectedButton.gameObject;

        UiInputListener.RegisterContext(_inputContext);
    }

    private void UnregisterInput()
    {
        // This removes the context registered by Show.
        UiInputListener.UnregisterContext(_inputContext);
    }
}
